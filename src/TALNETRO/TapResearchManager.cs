/*
 * Connects the survey SDK's callbacks and keeps earned survey rewards in PlayerPrefs, encrypted,
 * for the game to collect later. Awake configures the SDK, and keeps the object alive across scene
 * loads, only when apiToken is not empty. When the "uvtr" flag is 1, the reward callback stores
 * the encrypted quantity under "trpr". CheckReward reads that value back and EmptyPendingReward
 * resets it to an encrypted zero, so callers check, grant, then empty.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace TALNETRO
{
    public class TapResearchManager : MonoBehaviour
    {
        private bool _isSurveyAvailable = false;
        private static string apiToken = string.Empty;

        private static TapResearchManager _instance;
        /// <summary>
        /// Reports only whether a token is set, not whether the SDK has a survey ready.
        /// </summary>
        public bool SurveysAvailable
        {
            get { return apiToken != string.Empty; }
        }

        public static TapResearchManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(TapResearchManager)) as TapResearchManager;
                    if (_instance == null)
                    {
                        _instance = new GameObject("TapResearchManager").AddComponent<TapResearchManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// With an empty token, no callback is registered, Configure is not called, and the object
        /// is not kept across scene loads.
        /// </summary>
        void Awake()
        {
            if (apiToken != string.Empty)
            {
                TapResearch.OnDidReceiveReward = OnDidReceiveReward;
                TapResearch.OnSurveyModalOpened = OnSurveyModalOpened;
                TapResearch.OnSurveyModalDismissed = OnSurveyModalDismissed;
                TapResearch.OnSurveyAvailable = OnSurveyAvailable;
                TapResearch.OnSurveyNotAvailable = OnSurveyNotAvailable;
                TapResearch.Configure(apiToken);

                DontDestroyOnLoad(this.gameObject);
            }
        }

        private bool IsSurveyAvailable()
        {
            _isSurveyAvailable = TapResearch.IsSurveyAvailable();
            return _isSurveyAvailable;
        }

        public void ShowSurvey()
        {
            TapResearch.ShowSurvey();
        }

        /// <summary>
        /// Overwrites any pending reward instead of adding to it. Two rewards that arrive before
        /// the game collects keep only the later quantity. Nothing is stored unless "uvtr" is 1.
        /// </summary>
        private void OnDidReceiveReward(int quantity, string transactionIdentifier, string currencyName, int payoutEvent)
        {
            PlatformDebugConsole.Print("  OnDidReceiveReward quantity " + quantity + " transactionIdentifier + " + transactionIdentifier +
                " currencyName " + currencyName + " payoutEvent " + payoutEvent);


            if (PlayerPrefs.GetInt("uvtr", 0) == 1)
            {
                string pendingRewardStr = Encryption.Encrypt("YOUR_ENCRYPTION_PASSWORD", "YOUR_ENCRYPTION_SALT", quantity);
                PlayerPrefs.SetString("trpr", pendingRewardStr);
            }
        }

        private void OnSurveyModalOpened()
        {
        }

        private void OnSurveyModalDismissed()
        {
        }

        private void OnSurveyAvailable()
        {
            _isSurveyAvailable = true;
        }

        private void OnSurveyNotAvailable()
        {
            _isSurveyAvailable = false;
        }

        /// <summary>
        /// Returns the stored quantity, for example 50, or -1. It returns -1 when the flag is off,
        /// when the stored value is zero, and when the key is missing, because the default is an
        /// encrypted zero.
        /// </summary>
        public long CheckReward()
        {
            if (PlayerPrefs.GetInt("uvtr", 0) == 1)
            {
                string encryptedZero = Encryption.Encrypt("YOUR_ENCRYPTION_PASSWORD", "YOUR_ENCRYPTION_SALT", 0);
                string pendingRewardStr = PlayerPrefs.GetString("trpr", encryptedZero);
                int reward = Encryption.DecryptInt("YOUR_ENCRYPTION_PASSWORD", "YOUR_ENCRYPTION_SALT", pendingRewardStr);
                if (reward != 0)
                {
                    return reward;
                }
            }
            return -1;
        }

        /// <summary>
        /// Stores an encrypted zero instead of deleting the key, so a later CheckReward returns -1.
        /// </summary>
        public void EmptyPendingReward()
        {
            string pendingRewardStr = Encryption.Encrypt("YOUR_ENCRYPTION_PASSWORD", "YOUR_ENCRYPTION_SALT", 0);
            PlayerPrefs.SetString("trpr", pendingRewardStr);
        }
    }
}
