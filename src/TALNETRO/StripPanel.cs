/*
 * The top strip of the Foreground UI. It holds the online strip (StripBtnOnline) and the offline
 * strip (StripBtnOffline) and shows one of them by connection. It keeps the player's profile from
 * the user data the server sends (or from the offline cache), clears Constants.IS_FIRST_PLAY once
 * the player's data is in, and raises its static events when that data changes. Most other
 * methods forward to StripBtnOnline. When a panel first shows it after a login, it asks for the
 * user data (GET_USER_START). The strip hides by deactivating its own GameObject, so it
 * listens for user data from Awake to OnDestroy and must start active. Once the player's data is
 * in, it tells ForegroundManager that its canvas is ready.
 */
using System;
using LanlaTix;
using UnityEngine;

namespace TALNETRO
{
    public class StripPanel : MonoBehaviour
    {
        #region Data
        private const string kKey = Constants.ENCRYPTION_PASSWORD_KEY;
        private const string kSalt = Constants.ENCRYPTION_SALT_VALUE;

        public delegate void OnUpdateCharityButton();

        public static event Action<bool> onUpdateCash;
        public static event OnUpdateCharityButton onUpdateCharityButton;
        public static event Action onUpdateDailyBonus;
        public static event Action onUpdateDailyButton;
        public static event Action onUpdateTalnetroVortex;

        /// <summary>
        /// Set once the profile has been filled from server data.
        /// </summary>
        public static bool firstUpdateProfile;

        private StripBtnOnline _online;
        private StripBtnOffline _offline;
        private bool _isReady;
        private bool _isInitUI;
        private bool _isVortexUpdate;
        private bool _isUserRequested;
        private long _serverTickets = -1;
        private long _serverLifetime = -1;
        private DateTime _dailyResetAt = DateTime.MinValue;
        #endregion

        #region Properties
        public StripBtnOnline Online
        {
            get
            {
                if (_online == null)
                {
                    _online = GetComponentInChildren<StripBtnOnline>(true);
                }
                return _online;
            }
        }

        private StripBtnOffline Offline
        {
            get
            {
                if (_offline == null)
                {
                    _offline = GetComponentInChildren<StripBtnOffline>(true);
                }
                return _offline;
            }
        }

        /// <summary>
        /// True once the player's data (from the server or the offline cache) is in the strip.
        /// </summary>
        public bool isReady
        {
            get { return _isReady; }
        }
        #endregion

        #region Unity Function
        private void Awake()
        {
            NetworkCommunication.OnUserInfoSucceed += HandleOnUserInfoSucceed;
            NetworkCommunication.OnUserInfoFailed += HandleOnUserInfoFailed;
        }

        private void OnDestroy()
        {
            NetworkCommunication.OnUserInfoSucceed -= HandleOnUserInfoSucceed;
            NetworkCommunication.OnUserInfoFailed -= HandleOnUserInfoFailed;
        }

        private void OnEnable()
        {
            RefreshStrip();
        }

        private void Update()
        {
            if (_isVortexUpdate)
            {
                // Raised a frame after the user data, so the pot parsed from the same reply is in.
                _isVortexUpdate = false;
                if (onUpdateTalnetroVortex != null)
                {
                    onUpdateTalnetroVortex();
                }
            }

            if (_dailyResetAt != DateTime.MinValue)
            {
                PlayerProfile.DailyTime = _dailyResetAt - DateTime.UtcNow;
                if (PlayerProfile.DailyTime.TotalSeconds <= 0)
                {
                    _dailyResetAt = _dailyResetAt.AddDays(1);
                    PlayerProfile.IsDailyViewed = false;
                    if (onUpdateDailyButton != null)
                    {
                        onUpdateDailyButton();
                    }
                }
            }
        }
        #endregion

        #region User Data
        private void HandleOnUserInfoSucceed(UserInfo userInfo, UserRefInfo userRefInfo, UserDailyInfo userDailyInfo)
        {
            // The server's data is in: the strip is online (the offline strip waits for it, see UpdateConnection)
            // and, on a reconnect, shows the server's tickets, more or fewer than the held ones.
            bool isReconnect = Offline.gameObject.activeSelf;
            Online.gameObject.SetActive(true);
            Offline.gameObject.SetActive(false);
            SetUserData(userInfo, userRefInfo, userDailyInfo);
            SetPlayerData(userInfo);
            if (isReconnect)
            {
                UpdateTicketOnly(false);
            }
        }

        private void HandleOnUserInfoFailed()
        {
            if (!_isReady)
            {
                // The first load failed: the cached profile shows, and a connection check tells the scenes,
                // whose answer (ForegroundManager.UpdateConnection) shows the offline strip when offline.
                SetPlayerOffline();
                NetworkCommunication.Instance.CheckConnection();
            }
            if (onUpdateCash != null)
            {
                onUpdateCash(false);
            }
        }

        /// <summary>
        /// Stores the account side of the user data: referral, daily and cash info, charity and the
        /// viewed flags.
        /// </summary>
        public void SetUserData(UserInfo userInfo, UserRefInfo userRefInfo, UserDailyInfo userDailyInfo)
        {
            string oldCharity = PlayerProfile.CharityID;

            PlayerProfile.userRefInfo = userRefInfo;
            PlayerProfile.userDailyInfo = userDailyInfo;
            PlayerProfile.CharityID = userInfo.charity;
            PlayerProfile.IsTutorialViewed = userInfo.tutorialViewed;
            PlayerProfile.IsDailyViewed = userInfo.dailyDealViewed;
            PlayerProfile.IsDrawViewed = userInfo.drawViewed;
            PlayerProfile.refUsed = userInfo.refUsed;

            if (!string.IsNullOrEmpty(userInfo.dailyDealResetTime))
            {
                PlayerProfile.DailyResetTime = userInfo.dailyDealResetTime;
                _dailyResetAt = DateTime.UtcNow + PlayerProfile.DailyTime;
            }

            Constants.CASH_DATA = new CashData(userInfo.cashBalance, userInfo.cashedoutBalance, userInfo.pendingBalance,
                userInfo.cashConAmt, userInfo.cashEmail, 0, userInfo.cashConTkt);

            firstUpdateProfile = true;

            if (onUpdateCash != null)
            {
                onUpdateCash(true);
            }
            if (oldCharity != PlayerProfile.CharityID && onUpdateCharityButton != null)
            {
                onUpdateCharityButton();
            }
            if (onUpdateDailyBonus != null)
            {
                onUpdateDailyBonus();
            }
        }

        /// <summary>
        /// Stores the player side of the user data (name, tickets, level, bank), keeps it in the offline
        /// cache (which SetPlayerOffline reads back after a game) and shows it. This
        /// ends the first load: Constants.IS_FIRST_PLAY is cleared, which lets the lobby go on.
        /// </summary>
        public void SetPlayerData(UserInfo userInfo)
        {
            long level;
            long.TryParse(userInfo.level, out level);

            PlayerProfile.FirstName = userInfo.name;
            PlayerProfile.LastName = userInfo.lastName;
            PlayerProfile.Name = (userInfo.name + " " + userInfo.lastName).Trim();
            PlayerProfile.FbId = userInfo.fbId;
            PlayerProfile.DrawPoints = Encryption.Encrypt(kKey, kSalt, userInfo.currentCredit);
            PlayerProfile.LastDrawCredit = Encryption.Encrypt(kKey, kSalt, userInfo.lastDrawCredit);
            PlayerProfile.LifeTimePoints = Encryption.Encrypt(kKey, kSalt, userInfo.lifetimeCredit);
            PlayerProfile.BankTickets = Encryption.Encrypt(kKey, kSalt, userInfo.bankCredit);

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.Number = Encryption.Encrypt(kKey, kSalt, level);
            levelInfo.StartXp = Encryption.Encrypt(kKey, kSalt, userInfo.minLevel);
            levelInfo.EndXp = Encryption.Encrypt(kKey, kSalt, userInfo.maxLevel);
            PlayerProfile.Level = levelInfo;
            PlayerProfile.LevelName = userInfo.level;

            _serverTickets = userInfo.currentCredit;
            _serverLifetime = userInfo.lifetimeCredit;

            Constants.PLAYER_DATA_SET = true;
            OfflineCache.Instance.Save("bigtime-offline");
            _isVortexUpdate = PanelManager.Instance.type == PANEL.TALNETRO_VORTEX && PanelManager.Instance.currentPanel.isOpen;

            SetReady();
        }

        /// <summary>
        /// Fills the profile from the offline cache and shows it.
        /// </summary>
        public void SetPlayerOffline()
        {
            OfflineCacheData data = OfflineCache.Instance.Data;

            PlayerProfile.Name = data.Name;
            PlayerProfile.FirstName = data.FName;
            PlayerProfile.LastName = data.LName;
            PlayerProfile.FbId = data.FbId;
            PlayerProfile.CharityID = data.CharityID;
            PlayerProfile.userRefInfo.personalRefCode = data.PersonalCode;
            PlayerProfile.DrawPoints = data.DrawPoints;
            PlayerProfile.LifeTimePoints = data.LifeTimePoints;
            PlayerProfile.BankTickets = data.BankTickets;

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.Number = data.Lv;
            levelInfo.StartXp = data.StartXp;
            levelInfo.EndXp = data.EndXp;
            PlayerProfile.Level = levelInfo;

            SetReady();
        }

        private void SetReady()
        {
            Constants.IS_FIRST_PLAY = false;
            _isReady = true;
            ForegroundManager.Instance.RecordCanvasReady(Constants.FOREGROUND);
            RefreshStrip();
        }

        /// <summary>
        /// Shows a popup for the tickets the player's referrals have earned.
        /// </summary>
        public void ShowReferralTicket(UserRefInfo userRefInfo)
        {
            if (userRefInfo.howManyTickets > 0)
            {
                // DialogInfo takes a line's number by its line index: the tickets line is the second.
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.REF_BONUS, null, new long[] { userRefInfo.howManyPeople, userRefInfo.howManyTickets },
                    new string[] { Conversion.AddCommas(userRefInfo.howManyTickets), Conversion.AddCommas(userRefInfo.howManyPeople) });
            }
        }

        /// <summary>
        /// True when the tickets (and the lifetime tickets, unless -1) are the ones the server last
        /// sent; callers fall back to the offline cache otherwise.
        /// </summary>
        public bool CheckTicketSync(long tickets, long lifetimeTickets)
        {
            return tickets == _serverTickets && (lifetimeTickets == -1 || lifetimeTickets == _serverLifetime);
        }
        #endregion

        #region Show and Hide
        /// <summary>
        /// Shows the online or the offline strip. The offline strip's tap (NetworkCommunication.Reconnect) waits
        /// under the loader; back online, the offline strip stays until the server's data replaces the cached
        /// profile (HandleOnUserInfoSucceed).
        /// </summary>
        public void UpdateConnection(bool isConnect)
        {
            if (Offline.gameObject.activeSelf)
            {
                ForegroundManager.Instance.HideLoader();
                if (isConnect)
                {
                    NetworkCommunication.Instance.GetUserStart();
                    return;
                }
            }
            Online.gameObject.SetActive(isConnect);
            Offline.gameObject.SetActive(!isConnect);
        }

        public void CheckPanel(Panel panel, bool isOpen)
        {
            gameObject.SetActive(isOpen && panel.isShowStripPanel);

            // Nothing else asks for the user data when the lobby opens straight on the game
            // selection, so the strip does, once per login, when a panel first shows it.
            if (gameObject.activeSelf && Constants.IS_FIRST_PLAY && !_isUserRequested && NetworkCommunication.Instance.registered)
            {
                _isUserRequested = true;
                NetworkCommunication.Instance.GetUserStart();
            }
        }

        public void ShowAndHidePanel(bool isOpen, Action callback)
        {
            gameObject.SetActive(isOpen);

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Masks all but the part a first-time tutorial step points at and returns its position;
        /// NONE masks everything and returns zero.
        /// </summary>
        public Vector3 ShowMasking(TUTORIAL_MASK mask)
        {
            switch (mask)
            {
                case TUTORIAL_MASK.TICKET:
                    return Online.MaskTicket();
                case TUTORIAL_MASK.CHARITY:
                    return Online.MaskCharityPot();
                case TUTORIAL_MASK.POT:
                    return Online.MaskPrizePot();
                case TUTORIAL_MASK.CHARITY_BTN:
                    return Online.MaskCharityBtn();
                case TUTORIAL_MASK.WINRS_BTN:
                    return Online.MaskTalnetroBtn();
                case TUTORIAL_MASK.HOME_BTN:
                    return Online.MaskHomeBtn();
                case TUTORIAL_MASK.BANK_BTN:
                    return Online.MaskBankBtn();
            }

            Online.MaskAll();
            return Vector3.zero;
        }

        public void UnMasking()
        {
            Online.UnMask();
        }
        #endregion

        #region Forwarded to StripBtnOnline
        /// <summary>
        /// Shows the profile on the online strip; the first time, it also sets up the level bar.
        /// Runs only while the strip is visible and the data is in.
        /// </summary>
        private void RefreshStrip()
        {
            if (!_isReady || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (!_isInitUI)
            {
                _isInitUI = true;
                Online.InitStripPanel();
            }
            else
            {
                Online.UpdateStripPanel();
            }
        }

        public void UpdateOnlineBar()
        {
            RefreshStrip();
        }

        public void UpdateTicketOnly(bool isShowAnimation)
        {
            if (_isReady)
            {
                Online.UpdateTicket(isShowAnimation && gameObject.activeInHierarchy);
            }
        }

        public void UpdateLevelBar()
        {
            if (_isReady)
            {
                Online.UpdateLevelOnly();
            }
        }

        public void UpdateIcon()
        {
            Online.UpdateIcon();
        }

        public void ResetValue()
        {
            _isReady = false;
            _isUserRequested = false;
            _serverTickets = -1;
            _serverLifetime = -1;
            _dailyResetAt = DateTime.MinValue;
            Online.ResetValue();
        }

        public void AddVisualTicketDisplay(long amount, bool ignoreBoosters)
        {
            Online.AddVisualTicketDisplay(amount, ignoreBoosters);
        }

        public void AddVisualTicketDisplayNoParticle(long amount, bool ignoreBoosters)
        {
            Online.AddVisualTicketDisplayNoParticle(amount, ignoreBoosters);
        }

        public void ReduceTicket(float percent)
        {
            Online.ReduceTicket(percent);
        }

        public void ShowDrawMessage()
        {
            Online.ShowDrawMessage();
        }

        public void HideDrawMessage()
        {
            Online.HideMessage();
        }

        public void SetDragonsDrawTicket()
        {
            Online.SetDragonsDraw(Encryption.DecryptLong(kKey, kSalt, PlayerProfile.DrawPoints));
        }
        #endregion
    }
}
