/*
 * Keeps one persistent manager that records which reward cells the player has already claimed and
 * grants a one-time bonus credit. Claimed cells live in an integer list that Awake loads from
 * encrypted PlayerPrefs, and every update saves the list again. CallForCurrentAppRewardCredit asks
 * the server for the bonus when the reward cell is unclaimed and the network is reachable. The
 * NetworkCommunication success event for "Bonus" then goes through AwardAddedAppBonusCredit to add
 * the credit to the player's draw points. The JSON offers text is read once from Resources and
 * exposed read-only.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

using System.Collections.Generic;

namespace TALNETRO {
    public class PlatformOfferRewardsManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance, set lazily by the getter, which searches the scene first and
        /// otherwise builds a new GameObject.
        /// </summary>
        private static PlatformOfferRewardsManager _instance;

        //一圈的Free Stuff Offers 的Json格式資料
        private string _freeStuffOffersData = string.Empty;

        //已得到的特別獎勵cells 的 List
        private List<int> _receivedTicketList = new List<int>();

        public static PlatformOfferRewardsManager Instance
        {
            get
            {
                // If the _instance reference has not been set yet...
                if (_instance == null)
                {
                    // Search the current scene for a PlatformOfferRewardManager component.
                    _instance = FindObjectOfType(typeof(PlatformOfferRewardsManager)) as PlatformOfferRewardsManager;

                    // If the _instance STILL isn't set...
                    if (_instance == null)
                    {
                        // No component exists in the scene, so one is created; AddComponent runs
                        // Awake at once, which subscribes the handlers and loads the saved
                        // tickets.
                        GameObject go = new GameObject("PlatformOfferRewardsManager");
                        _instance = go.AddComponent<PlatformOfferRewardsManager>();
                    }
                }

                // Return the _instance.
                return _instance;
            }
        }

        public string freeStuffOffersData
        {
            get { return _freeStuffOffersData; }
        }

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            DontDestroyOnLoad(gameObject); //make sure the PlatformOfferRewardsManager persists when reloading the scene.

            PlayerPrefs.DeleteKey("BT_RewardedR");

            // Subscribed here and unsubscribed in OnDisable, so the static events stop calling
            // this instance once it is disabled.
            NetworkCommunication.OnAddedAppBonusCreditSucceed += OnAddedAppBonusCreditSucceed;
            NetworkCommunication.OnAddedAppBonusCreditFailed += OnAddedAppBonusCreditFailed;

            //以Resources Load讀入剛線生出的Free Stuff Offers的Json格式資料
            TextAsset offersDataTextAsset = Resources.Load<TextAsset>("FreeStuffOffers");
            // If the asset is missing, freeStuffOffersData stays an empty string.
            if (offersDataTextAsset != null)
            {
                _freeStuffOffersData = offersDataTextAsset.text;
            }

            // Replays each saved cell through updateReceivedTickets, which also rewrites the saved
            // value once per cell.
            loadReceivedTicketsForGames();
        }

        void OnDisable()
        {
            NetworkCommunication.OnAddedAppBonusCreditSucceed -= OnAddedAppBonusCreditSucceed;
            NetworkCommunication.OnAddedAppBonusCreditFailed -= OnAddedAppBonusCreditFailed;
        }
        /// <summary>
        /// Returns the live list itself, so a caller that modifies it changes the manager's state
        /// without it being saved.
        /// </summary>
        public List<int> getReceivedTicketList()
        {
            return _receivedTicketList;
        }
        /// <summary>
        /// Joins cells with commas and no trailing separator; for example, [3, 7, 9] gives "3,7,9",
        /// and an empty list gives an empty string. loadReceivedTicketsForGames splits this format
        /// back apart.
        /// </summary>
        public string getReceivedTicketListsString()
        {
            string ticketlist = string.Empty;
            for (int i = 0; i < _receivedTicketList.Count; i++)
            {
                if (i == 0)
                    ticketlist += string.Empty + _receivedTicketList[i] + string.Empty;
                else
                    ticketlist += "," + _receivedTicketList[i] + string.Empty;
            }
            return ticketlist;
        }
        /// <summary>
        /// Returns true only when the cell is newly added. Empty input returns false, non-numeric
        /// input makes int.Parse throw, and cell 5 returns false before any save. A duplicate also
        /// returns false but still triggers a save.
        /// </summary>
        public bool updateReceivedTickets(string appReward)
        {
            if (string.IsNullOrEmpty(appReward))
                return false;

            bool turnInAppRewardTickets = false;

            int cell = int.Parse(appReward);

            if (cell == 5)
                return false;

            if (!_receivedTicketList.Contains(cell))
            {
                _receivedTicketList.Add(cell);
                turnInAppRewardTickets = true;
            }

            //local save
            saveReceivedTicketsForGames();
            return turnInAppRewardTickets;
        }

        /// <summary>
        /// Encrypts the comma list under the BT_RGTickets key; loadReceivedTicketsForGames must
        /// decrypt with the same two keys.
        /// </summary>
        private void saveReceivedTicketsForGames()
        {
            string encryptedData = Encryption.Encrypt("ENCRYPT_KEY_1_PLACEHOLDER", "ENCRYPT_KEY_2_PLACEHOLDER", getReceivedTicketListsString());
            PlayerPrefs.SetString("BT_RGTickets", encryptedData);
        }
        public void loadReceivedTicketsForGames()
        {
            string encryptedTicketLists = PlayerPrefs.GetString("BT_RGTickets", string.Empty);

            // If nothing has been saved yet, the list keeps whatever it already holds.
            if (encryptedTicketLists != string.Empty)
            {
                var DecryptedLists = Encryption.Decrypt("ENCRYPT_KEY_1_PLACEHOLDER", "ENCRYPT_KEY_2_PLACEHOLDER", encryptedTicketLists);

                string[] splitTicketLists = DecryptedLists.Split(',');
                if (splitTicketLists.Length > 0)
                {
                    // Each piece is handled like a live claim, and the Contains check skips cells
                    // already in the list.
                    for (int i = 0; i < splitTicketLists.Length; i++)
                    {
                        updateReceivedTickets(splitTicketLists[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when the reward cell is already claimed or the network is unreachable;
        /// otherwise returns Constants.APP_BONUS_CREDIT.
        /// </summary>
        public long GetReward()
        {
            int cell = ExclusiveConstants.MINIGAME_REWARD_INDEX;

            if (_receivedTicketList.Contains(cell))
                return -1;

            if (!NetworkListener.Instance.AbleToConnectWithNetwork(false))
                return -1;

            return Constants.APP_BONUS_CREDIT;
        }

        /// <summary>
        /// True when the numeric reward type is not in the claimed list; unlike
        /// updateReceivedTickets, this method treats cell 5 like any other.
        /// </summary>
        public bool IsRewardAvailable(string rewardType)
        {
            if (string.IsNullOrEmpty(rewardType))
                return false;

            int appReward = int.Parse(rewardType);

            if (_receivedTicketList.Contains(appReward))
                return false;

            return true;
        }

        /// <summary>
        /// Does nothing when offline. When online, a non-empty event ID sends the server request
        /// whose success event later grants the credit. An empty ID means the cell is claimed or
        /// the second network check failed, and AddRewardToUserData then records the cell without
        /// any credit.
        /// </summary>
        public void CallForCurrentAppRewardCredit()
        {
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                string bonusId = GetBonusEventID();

                if (bonusId != string.Empty)
                {
                    NetworkCommunication.Instance.AddAppBonusCredit("Bonus", bonusId, 1, GetBonusEventCode());
                } else
                {
                    AddRewardToUserData();
                }            
            }
        }

        /// <summary>
        /// Uses the same guard as GetBonusEventCode, so for the same state both return empty or
        /// both return a value.
        /// </summary>
        public string GetBonusEventID()
        {
            int cell = ExclusiveConstants.MINIGAME_REWARD_INDEX;

            if (_receivedTicketList.Contains(cell) || !NetworkListener.Instance.AbleToConnectWithNetwork(false))
                return string.Empty;
            else
            {               
                return "user_bonus_sp26";
            }
        }

        public string GetBonusEventCode()
        {
            int cell = ExclusiveConstants.MINIGAME_REWARD_INDEX;

            if (_receivedTicketList.Contains(cell) || !NetworkListener.Instance.AbleToConnectWithNetwork(false))
                return string.Empty;
            else
            {
                return "sp26";
            }
        }

        private void CallForCurrentAppRewardCreditSuccess()
        {          
            bool dataChanged = false;

            // When the bonus is not positive, the cell is not recorded either.
            if (Constants.APP_BONUS_CREDIT > 0)
            {
                int appReward = ExclusiveConstants.MINIGAME_REWARD_INDEX;

                // The result prevents double crediting: a repeated success for an already recorded
                // cell changes nothing.
                dataChanged = updateReceivedTickets(appReward.ToString());

                if (dataChanged == true)
                {
                    // Draw points are stored encrypted, so they are decrypted, increased and
                    // encrypted again; for example, 120 stored points and a bonus of 30 become an
                    // encrypted 150.
                    long drawPoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints) + Constants.APP_BONUS_CREDIT;
                    PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, drawPoints);
                    // The offline cache and strip panel are updated after the profile so that they
                    // read the new total.
                    OfflineCache.Instance.Data.DrawPoints = PlayerProfile.DrawPoints;
                    OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                    ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);
                    ForegroundManager.Instance.stripPanel.UpdateLevelBar();

                    // The analytics event names the current game on a single-game platform and
                    // uses a fixed name otherwise.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {
                        Analytics.CustomEvent("Ads Completed Per User", new Dictionary<string, object>
                                {
                                   { "Game Name", PlatformPanelManager.Instance.gameInfo.GameName}
                                });
                    }
                    else
                    {
                        Analytics.CustomEvent("Ads Completed Per User", new Dictionary<string, object>
                                {
                                   { "Game Name", "Big Time"}
                                });
                    }
                }
            }

        }

        private void OnAddedAppBonusCreditSucceed(string gameName)
        {
            PlatformDebugConsole.Print("*** OnAddedAppBonusCreditSucceed gameName " + gameName, false);
            // Only responses tagged "Bonus", the name CallForCurrentAppRewardCredit sends, grant
            // the credit.
            if (gameName == "Bonus")
            {
                Instance.AwardAddedAppBonusCredit();
            }
        }
        /// <summary>
        /// A failure is only logged; the cell stays unclaimed, so a later
        /// CallForCurrentAppRewardCredit can request the bonus again.
        /// </summary>
        private void OnAddedAppBonusCreditFailed()
        {
            PlatformDebugConsole.Print("*** OnAddedAppBonusCreditFailed ", false);
            
        }

        public void AwardAddedAppBonusCredit()
        {
            CallForCurrentAppRewardCreditSuccess();
        }

        /// <summary>
        /// Marks the reward cell as claimed without adding draw points.
        /// </summary>
        public void AddRewardToUserData()
        {
            int cell = ExclusiveConstants.MINIGAME_REWARD_INDEX;
            updateReceivedTickets(cell.ToString());
        }

    }

}
