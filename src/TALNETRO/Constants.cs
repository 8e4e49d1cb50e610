/*
 * Keeps the game's shared settings and app-wide state in one static class. That covers PlayerPrefs
 * and localization keys, UI state names, fixed limits, and mutable flags that other code sets and
 * reads between scenes. Several sensitive numbers are held as strings made by Encryption with a
 * key pair from this class: character unlock levels, the per-invite cash value and the CashData
 * balances. These are decrypted either on each read or once into a cache. Dialog text is loaded
 * lazily from a JSON resource and looked up by key. Two small contact classes flatten a name and
 * its phone numbers or emails into delimited strings.
 */
namespace TALNETRO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;
    using LanlaTix;

    /// <summary>
    /// Static, so every member lives for the whole app run and is shared by all callers; no member
    /// here takes a lock.
    /// </summary>
    public static class Constants
    {
        #region Constant
        public const string KEY_1 = "YOUR_ENCRYPTION_KEY_1";
        public const string KEY_2 = "YOUR_ENCRYPTION_KEY_2";
        public const string OFF_LINE_ENCRYPT = "YOUR_OFFLINE_ENCRYPTION_KEY";
        public const string CHARACTER_KEY_1 = "CHARACTER_SALT_PLACEHOLDER";
        public const string CHARACTER_KEY_2 = "SECRET_KEY_PLACEHOLDER";
        // The pair for the player's numbers (tickets, level, bank, scores, the offline cache) wherever they are read or written.
        public const string ENCRYPTION_PASSWORD_KEY = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        public const string ENCRYPTION_SALT_VALUE = "ENCRYPTION_SALT_PLACEHOLDER";
        /// <summary>
        /// ENCRYPT_FILENAME and RANDOM_KEY are the same string as ENCRYPTION_PASSWORD_KEY, and
        /// ENCRYPT_FILEPASS and RANDOM_KEY2 the same as ENCRYPTION_SALT_VALUE. As const aliases,
        /// editing the two source values changes all four, and the compiler copies the result into
        /// every caller.
        /// </summary>
        public const string ENCRYPT_FILENAME = ENCRYPTION_PASSWORD_KEY;
        public const string ENCRYPT_FILEPASS = ENCRYPTION_SALT_VALUE;
        public const string RANDOM_KEY = ENCRYPTION_PASSWORD_KEY;
        public const string RANDOM_KEY2 = ENCRYPTION_SALT_VALUE;
        // The key of the Twitter follow flags, with the salts "follTwit", "foll1Twit" and "foll2Twet".
        public const string MASTER_STRING_KEY = "YOUR_GAME_KEY";
        // The salt of the combined credit key, the one AddCreditWithTime uses for method 4.
        public const string SALT = NetworkCommunication.MD5_METHOD4_SALT;

        /// <summary>
        /// As a const false, any block guarded by Constants.DEBUG is compiled out; turning it on
        /// needs a recompile of every caller.
        /// </summary>
        public const bool DEBUG = false;
        public const string BIGTIME_PLATFORM_VERSION = "3.2.3";
        public const string MIN_DEPLOYMENT_TARGET_IOS = "9.0";

        public const int BUNDLE_VERSION = 16;
        public const int ASSET_VERSION = 1;

        // Use for Kiip Achievements and Milestones
        public const string BA_CHALLENGE = "eid_1969-Challenge";
        public const string BB_CHALLENGE = "CrazyCrane-Challenge";
        public const string DD_CHALLENGE = "RalteVel-Challenge";
        public const string GG_CHALLENGE = "GustyGrove-Challenge";
        public const string KC_CHALLENGE = "PipeStripes-Challenge";
        public const string CC_CHALLENGE = "ChronoCombine-Challenge";
        public const string CS_CHALLENGE = "CreationStation-Challenge";
        public const string GAG_CHALLENGE = "GalacticGateways-Challenge";
        public const string RR_CHALLENGE = "RoverRanger-Challenge";
        public const string SS_CHALLENGE = "SimpleStrider-Challenge";
        public const string DED_CHALLENGE = "DepthDodge-Challenge";
        public const string OO_CHALLENGE = "OuterOrbit-Challenge";
        public const string TR_CHALLENGE = "TerraRova-Challenge";
        public const string TV_CHALLENGE = "ThrustVector-Challenge";
        public const string TOR_CHALLENGE = "TotalRecall-Challenge";
        // Use in Kiip Big Time Platform
        public const string KIIP_WIN_0 = "ticket_0";
        public const string KIIP_WIN_1 = "ticket_1";
        public const string KIIP_WIN_1K = "ticket_1K";
        public const string KIIP_WIN_5K = "ticket_5K";
        public const string KIIP_WIN_10K = "ticket_10K";
        public const string KIIP_WIN_20K = "ticket_20K";
        public const string KIIP_WIN_50K = "ticket_50K";
        public const string KIIP_WIN_100K = "ticket_100K";
        public const string KIIP_LVL_1K = "level_1k";              // Advance to TALNETRO Level 1,000
        public const string COMBO = "combo";
        public const int MAX_NAME_CHAR = 27;

        /// <summary>
        /// State
        /// </summary>
		public const string NORMAL = "Normal";
		public const string HIGHTLIGHTED = "Highlighted";
		public const string PRESSED = "Pressed";
		public const string DISABLED = "Disabled";

        // RATE ME POPUP
		public const string ALERT_TITLE = "Love Big Time?";
		public const string ALERT_TEXT = "Give us a great review in the app store!";

        // Invite Button
        public const string ALERT_IN_TITLE = "Would you like {0} free tickets and ${1}?";
        /// <summary>
        /// Together with ALERT_IN_TITLE these are composite format strings: the title uses {0} and
        /// {1}, this text {0} to {2}, so string.Format must get at least that many arguments or it
        /// throws FormatException.
        /// </summary>
        public const string ALERT_IN_TEXT = "Invite {0} - For every friend who joins get {1} tickets and ${2}!";

        // PlayerPrefs : Online
        public const string LAST_SCHEDULED_DRAW_DATE_KEY = "lsdd";
        public const string TOLD_TO_UPDATE_APP = "ttup";
        public const string LAST_SUBMITTED_HIGH_SCORE_POST = "lssp";

        // PlayerPrefs : Offline
        public const string OFFLINE_SCORE_SUBMIT_COUNT_KEY = "ossc";
        public const string FACEBOOK_USER_ID_KEY = "fbui";
        public const string BCLC_SURVEY_COMPLETE_KEY = "bclcsc3.0";
        public const string PREMNOAD_SURVEY_COMPLETE_KEY = "pre_n_ad5";

        public const string BigTimeOfferCountdownPre_KEY = "btcp";
        public const string SHARE_FB_KEY = "_fs";
        public const string TWEET_KEY = "_ts";



        // PlayerPrefs : Ads
        public const string TalnetroAdLastDBIDList = "waddblist";
        public const string TalnetroAdCurrentPriorityList = "wadcurlist";
        public const string TapResearchPendingRewardKey = "trpr";
        public const string UserVisitedTapResearchKey = "uvtr";
        public const string GameAchievementsKey = "wrga";
        public const string AchievementSaveCountKey = "asck";
        public const string ReadAndWriteToDeviceKey = "rnwd";
        public const string AccessDeviceLocationKey = "adl";
        public const string AccessUserContactKey = "auc";
        public const string GameSelectionViewCountKey = "gsvc";
        public const string MiniGameHighestLevelKey = "mghl";
        public const string MiniGameReplayLevelTrackingKey = "mgrlt";
        public const string ScoreEventFactorKey = "sefk_db";

        // TALNETRO Slot
        public const string SLOTS_NO_CONNECTION = "Sorry we were unable to connect to the server. Please connect to the internet to play slots.";
        public const string DRAW_NO_BANK = "The bank is offline for 15 minutes around the draw time. All will be up and running again soon. Good luck tonight!";
        public const string DRAW_NO_WALLET = "The wallet is offline for 15 minutes around the draw time. All will be up and running again soon. Good luck tonight!";

        /// <summary>
        /// Mutable and starts at default(DateTime), year 1; DEFAULT_DRAW_DATE_YEAR is a separate
        /// value and is not applied to it here.
        /// </summary>
        public static DateTime SCHEDULED_DRAW_DATE;
        public const int DEFAULT_DRAW_DATE_YEAR = 1970;
        /// <summary>
        /// Static readonly instead of const, so reads are not folded at compile time and branches
        /// on these are not flagged as unreachable; the value is still fixed at false.
        /// </summary>
        readonly public static bool IS_DRAGON = false;
        readonly public static bool HAS_CHARITY = false;
        #endregion

        #region Facebook Image Size
        public const string FB_GRAPH_LINK = "https://graph.facebook.com/";
        public const string FB_IMAGE_LINK = "/picture?type=";
        /// <summary>
        /// Concatenation pieces: a size word such as this one goes after FB_IMAGE_LINK, whose text
        /// ends in "type=".
        /// </summary>
        public const string FB_LARGE = "large";
        public const string FB_MEDIUM = "normal";
        public const string FB_SMALL = "small";
        #endregion

        #region STATE
        public const string OPEN = "Open";
        public const string CLOSED = "Closed";
        public const string STAY = "Stay";
        public const string IDLE = "Idle";
        #endregion

        #region Menu Screen
        public const string FOREGROUND = "ForegroundCanvas";
        public const string MIDGROUND = "MidgroundCanvas";
        public const string BACKGROUND = "BackgroundCanvas";
        #endregion

        public const float IPHONEX_UNSAFE_SCREEN_AREA = 0.0489f;

        /// <summary>
        /// Decrypted unlock levels, one per character; 0 marks "not decoded yet" for the getters
        /// below.
        /// </summary>
        private static int _unlockLVFloraInt;
        private static int _unlockLVBoadyInt;
        private static int _unlockLVGeorgeInt;
        private static int _unlockLVAyceInt;
        private static int _unlockLVLunaInt;
        private static int _unlockLVPopsInt;
        private static int _unlockLVCelesteInt;
        private static int _unlockLVPhilInt;
        private static int _unlockLVNolycInt;
        private static int _unlockLVDogeInt;

        /// <summary>
        /// Encrypted unlock levels, assigned from outside this class and decoded with the
        /// CHARACTER_KEY_1 and CHARACTER_KEY_2 pair; while one is null its getter returns a
        /// built-in default.
        /// </summary>
        public static string UnlockLVFlora;
        public static string UnlockLVBoady;
        public static string UnlockLVGeorge;
        public static string UnlockLVAyce;
        public static string UnlockLVLuna;
        public static string UnlockLVPops;
        public static string UnlockLVCeleste;
        public static string UnlockLVPhil;
        public static string UnlockLVNolyc;
        public static string UnlockLVDoge;

        /// <summary>
        /// Cached decode in three steps. A positive cached value wins; otherwise a non-null
        /// UnlockLVFlora is decrypted and stored; otherwise the default 5 is returned without
        /// caching. The cache is never cleared here, so later changes to UnlockLVFlora are not seen
        /// once a positive value is stored. A decoded value of 0 or less is returned but fails the
        /// &gt; 0 test, so it is decrypted again on every read.
        /// </summary>
        public static int LV_FLORA
        {
            get
            {
                if (_unlockLVFloraInt > 0)
                {
                    return _unlockLVFloraInt;
                }
                else if (UnlockLVFlora != null)
                {
                    _unlockLVFloraInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVFlora);
                    return _unlockLVFloraInt;
                }
                return 5;
            }
        }

        /// <summary>
        /// Same lazy decode as LV_FLORA with default 15; the later getters repeat it with defaults
        /// 30, 50, 75, 100, 125, 150, 175 and 200.
        /// </summary>
        public static int LV_BOADY
        {
            get
            {
                if (_unlockLVBoadyInt > 0)
                {
                    return _unlockLVBoadyInt;
                }
                else if (UnlockLVBoady != null)
                {
                    _unlockLVBoadyInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVBoady);
                    return _unlockLVBoadyInt;
                }
                return 15;
            }
        }

        public static int LV_GEORGE
        {
            get
            {
                if (_unlockLVGeorgeInt > 0)
                {
                    return _unlockLVGeorgeInt;
                }
                else if (UnlockLVGeorge != null)
                {
                    _unlockLVGeorgeInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVGeorge);
                    return _unlockLVGeorgeInt;
                }
                return 30;
            }
        }

        public static int COUNT_SOCIALTEXT = 0;
        public const int UPDATE_SOCIALTEXT_LIMIT = 15;

        public static int LV_AYCE
        {
            get
            {
                if (_unlockLVAyceInt > 0)
                {
                    return _unlockLVAyceInt;
                }
                else if (UnlockLVAyce != null)
                {
                    _unlockLVAyceInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVAyce);
                    return _unlockLVAyceInt;
                }
                return 50;
            }
        }

        public static int LV_LUNA
        {
            get
            {
                if (_unlockLVLunaInt > 0)
                {
                    return _unlockLVLunaInt;
                }
                else if (UnlockLVLuna != null)
                {
                    _unlockLVLunaInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVLuna);
                    return _unlockLVLunaInt;
                }
                return 75;
            }
        }

        public static int LV_POPS
        {
            get
            {
                if (_unlockLVPopsInt > 0)
                {
                    return _unlockLVPopsInt;
                }
                else if (UnlockLVPops != null)
                {
                    _unlockLVPopsInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVPops);
                    return _unlockLVPopsInt;
                }
                return 100;
            }
        }

        public static int LV_CELESTE
        {
            get
            {
                if (_unlockLVCelesteInt > 0)
                {
                    return _unlockLVCelesteInt;
                }
                else if (UnlockLVCeleste != null)
                {
                    _unlockLVCelesteInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVCeleste);
                    return _unlockLVCelesteInt;
                }
                return 125;
            }
        }

        public static int LV_PHIL
        {
            get
            {
                if (_unlockLVPhilInt > 0)
                {
                    return _unlockLVPhilInt;
                }
                else if (UnlockLVPhil != null)
                {
                    _unlockLVPhilInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVPhil);
                    return _unlockLVPhilInt;
                }
                return 150;
            }
        }

        public static int LV_NOLYC
        {
            get
            {
                if (_unlockLVNolycInt > 0)
                {
                    return _unlockLVNolycInt;
                }
                else if (UnlockLVNolyc != null)
                {
                    _unlockLVNolycInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVNolyc);
                    return _unlockLVNolycInt;
                }
                return 175;
            }
        }

        public static int LV_DOGE
        {
            get
            {
                if (_unlockLVDogeInt > 0)
                {
                    return _unlockLVDogeInt;
                }
                else if (UnlockLVDoge != null)
                {
                    _unlockLVDogeInt = Encryption.DecryptInt(CHARACTER_KEY_1, CHARACTER_KEY_2, UnlockLVDoge);
                    return _unlockLVDogeInt;
                }
                return 200;
            }
        }

        public const string DAILY_USED = "DAILY_USED";

        #region Events
        public const string REF_EVENT = "user_referral";
        public const string REF_GAME_NAME = "Referral";
        public const string REF_PR_EVENT = "user_bonus";
        public const string REF_PR_GAME_NAME = "Bonus";
        public const int SECONDS_BTW_DRAW = 10;
        public const int MAX_TRIES = 5;
        #endregion

        #region URL
        public const string RULE = "/wgw/rules";
        #endregion

        #region XXX
        public const string SHARE_FB_IMAGE = "https://www.fenletra.com/talnetro/s/img/game_BT.jpg";
        public const string SHARE_CODE = "https://www.fenletra.com/wgw/ref?code=";
        /// <summary>
        /// Rebuilt on every read from SHARE_CODE plus the player's referral code in upper case.
        /// With no code yet, the bare prefix ending in "=" comes back, so the link carries an empty
        /// code instead of failing.
        /// </summary>
        public static string LINK_CODE
        {
            get
            {
                if (PlayerProfile.userRefInfo.personalRefCode != null)
                {
                    return SHARE_CODE + PlayerProfile.userRefInfo.personalRefCode.ToUpper();
                }
                else
                {
                    return SHARE_CODE;
                }
            }
        }

        /// <summary>
        /// Both amounts go through Conversion.AddCommas. Then LocalizedObject.GetNewString fills
        /// one of two localized templates. RefMsg1 gets five values: first name, tickets, cash,
        /// full link and code. RefMsg2 gets four, leaving out the link. Each template's placeholder
        /// order must match its array. A null referral code becomes an empty string before ToUpper,
        /// so that call cannot hit null.
        /// </summary>
        public static string REFERRAL_MSG(long ticketAmount, long drawAmount, bool includeLink = true, bool isFacebook = false)
        {
            string tic = Conversion.AddCommas(ticketAmount);
            string cash = Conversion.AddCommas(drawAmount);
            string msg;

            if (includeLink)
            {
                msg = 
                    LocalizedObject.GetNewString(SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Msg.RefMsg1"),
                        new string[] { PlayerProfile.FirstName, tic, cash, LINK_CODE, (PlayerProfile.userRefInfo.personalRefCode ?? string.Empty).ToUpper() }, null);
            }
            else
            {
                msg =
                    LocalizedObject.GetNewString(SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Msg.RefMsg2"),
                        new string[] { PlayerProfile.FirstName, tic, cash, (PlayerProfile.userRefInfo.personalRefCode ?? string.Empty).ToUpper() }, null);
            }

            // For Facebook the localized text built above is discarded and only LINK_CODE is
            // returned, whatever includeLink says.
            if (isFacebook)
            {
                msg = LINK_CODE;
            }

            return msg;
        }

        public const string CONTEST_HEADER = "BigTimeContestHeader";
        public const string CONTEST_BODY = "BigTimeContestBody";

        public const string REVIEW_KEY = "BigTimeUserReview";
        public const string SAW_REVIEW_KEY = "BigTimeUserSawReviewPopup";

        public const string INVITE_POPUP_KEY = "BigTimeUserInvitePopup";
        public const string SAW_INVITE_POPUP_KEY = "BigTimeUserSawInvitePopup";

        public const string DAILY_BONUS_MULTIPLY = "BigTimeDailyBonusMultiply";
        public const string LIKE_TALNETRO = "BigTimeLikeTALNETRO";
        public const string OFFLINE_TIME_KEY = "BigTimeLikeTALNETRO";

        public const string BIG_TIME_GAME_UNLOCK = "BigTimeGameUnlock";
        public const string BIG_TIME_IN_GAME_TUT = "BigTimeInGameTutorial";
        public const string BIG_TIME_FB_INVITE = "BigTimeFacebookInvite";
        public const string BG_INVITE_LIMIT = "BigTimeFacebookInviteLimit";

        public const int LV_NUMBER = 2;
        public const int LV_INCREASE = 2;
        public const float LV_PERCENT = 0.5f;
        public const int LV_INVITE_NUM = 3;
        /// <summary>
        /// Unlike LV_INVITE_NUM this is a field and can change at run time; it starts at the same
        /// value, 3.
        /// </summary>
        public static int INVITE_LIMIT = 3;




        public const int MAX_CHALLENGE = 5;

        public const long MAX_BOOSTER_TIME_LENGTH = 2100L;
        public const long BOOSTER_TIME_CHEAT_PADDING = 60L;

        #endregion

        #region Store Value
        /// <summary>
        /// Holds the encrypted per-invite value, not the number; empty means PlayerPrefs has not
        /// been read yet.
        /// </summary>
        private static string _dollarEncription = string.Empty;
        /// <summary>
        /// Encrypts with KEY_1 and KEY_2, keeps the result in memory and saves it under
        /// "BigTimeReferCashAmout". The getter reads that exact spelling, so both strings must
        /// change together.
        /// </summary>
        public static void SetDollarPerInvite(float dollar)
        {
            _dollarEncription = Encryption.Encrypt(KEY_1, KEY_2, dollar);
            PlayerPrefs.SetString("BigTimeReferCashAmout", _dollarEncription);
        }
        /// <summary>
        /// On the first read with an empty cache, the saved string is loaded. If none was saved,
        /// 0.10 is seeded through SetDollarPerInvite and returned directly. Otherwise the cached
        /// string is decrypted on every read; after SetDollarPerInvite(0.25f), for example, each
        /// read decrypts back to 0.25.
        /// </summary>
        public static float DOLLAR_PER_INVITE
        {
            get
            {
                if (string.IsNullOrEmpty(_dollarEncription))
                {
                    _dollarEncription = PlayerPrefs.GetString("BigTimeReferCashAmout", string.Empty);

                    if (string.IsNullOrEmpty(_dollarEncription))
                    {
                        SetDollarPerInvite(0.10f);
                        return 0.10f;
                    }
                }

                return Encryption.DecryptFloat(KEY_1, KEY_2, _dollarEncription);
            }
        }
        #endregion

        #region Platform
        /// <summary>
        /// Hard-coded: returns "Android" on every build target, since no platform check is made.
        /// </summary>
        public static string OS
        {
            get { return "Android"; }
        }

        private static string _platform = string.Empty;
        /// <summary>
        /// Filled on first read with "1", the int 1 as text, and returned from then on. The check
        /// compares against string.Empty, and the private field is never set to null here.
        /// </summary>
        public static string PLATFORM
        {
            get
            {
                if (_platform == string.Empty)
                {
                    _platform = 1.ToString();
                }
                return _platform;
            }
        }
        #endregion

        public static bool IsFirstLogin = false;

#region Quick Buy
        public static TimeToDraw TIME_TO_DRAW;
#endregion

#region Charity
        /// <summary>
        /// Parsed dialog table, loaded at most once; each lookup calls LoadDialogData first while
        /// it is null.
        /// </summary>
        private static DialogData _dialogData;
        public static void LoadDialogData()
        {
            if (_dialogData == null)
            {
                // Resources.Load returns null when no asset exists at this path and the cast keeps
                // null, so file.text would then throw NullReferenceException; malformed JSON makes
                // JsonConvert throw instead.
                TextAsset file = (TextAsset)Resources.Load("TALNETRO/Data/dialog");
                _dialogData = Newtonsoft.Json.JsonConvert.DeserializeObject<DialogData>(file.text);
            }
        }

        /// <summary>
        /// Looks in simple first, then in special, and returns null when neither has the key.
        /// </summary>
        public static DialogInfo GetInfo(string key)
        {
            if (_dialogData == null)
            {
                LoadDialogData();
            }
            // Each entry's Key.ToString() is compared with key. On no match SingleOrDefault yields
            // a default pair whose Value is null, which sends the search on to special. An entry
            // whose own Value is null counts as a miss too. Two entries whose keys print the same
            // text make SingleOrDefault throw InvalidOperationException.
            var data = _dialogData.simple.SingleOrDefault(d => d.Key.ToString() == key).Value;
            if (data == null)
                data = _dialogData.special.SingleOrDefault(d => d.Key.ToString() == key).Value;

            return data;
        }

        /// <summary>
        /// A direct indexer lookup in simple only. Unlike GetInfo there is no fallback to special
        /// and no ToString comparison, so a missing key gets the indexer's own behaviour instead of
        /// null.
        /// </summary>
        public static DialogInfo GetSimpleInfo(string key)
        {
            if (_dialogData == null)
            {
                LoadDialogData();
            }
            return _dialogData.simple[key];
        }

        public static DialogInfo GetSpecialInfo(string key)
        {
            if (_dialogData == null)
            {
                LoadDialogData();
            }
            return _dialogData.special[key];
        }

        /// <summary>
        /// Charity values are mutable statics with starting values. CHARITY_TICKET below is sized
        /// by the literal 4, equal to MAX_CHARITY's starting value, and is not resized if
        /// MAX_CHARITY changes.
        /// </summary>
        public static int MAX_CHARITY = 4;
        public static int CURRENT_CHARITY = 0;
        public static int VIDEO_TO_WATCH = 10;
        public static int INVITE_TICKET_AMOUNT = 2500;

        public static int SHOW_INVITE = 0;
        public static long APP_BONUS_CREDIT = 0;

        public static int[] CHARITY_TICKET = new int[4];
        public static float MAX_CHARITY_TICKETS = -1;
        public static CharityInfoData[] CHARITY_DATA;
        /// <summary>
        /// Nullable, so "not set yet" stays apart from every CharityStatus value; DAILY_INFO below
        /// works the same way.
        /// </summary>
        public static CharityStatus? CHARITY_STATUS;

        public static bool IS_REF_DEVICE_USED = false;
#endregion

        #region Test Field
        public static DateTime TEST_TIME;
#endregion

        /// <summary>
        /// App-wide flags shared between screens. Being static they keep their values across scene
        /// loads, and in this block only IS_FIRST_PLAY starts as true.
        /// </summary>
        public static bool IS_DRAWING = false;
        public static bool IS_ANNOUNCEMENT = false;
        public static bool IS_SET_CHALLENGE = false;
        public static bool IS_REGISTER = false;
        public static bool IS_POT_LOADED = false;
        public static bool NEED_PENDING_UPDATE = false;
        public static bool LAST_WORLD = false;
        public static bool IS_DAILY_COUNTDOWN = false;
        public static bool IS_FIRST_PLAY = true;
        public static bool IS_FIRST_TIME_TUTORIAL = false;
        public static bool IS_CLICK_DRAGON = false;
        public static bool IS_SEND_CACHE_DATA = false;
        public static bool NEED_SUBMIT_CREDIT = false;

        #region Apple

        public const string BIGTIME_APPLE_ID = "YOUR_APPLE_APP_ID";

        #endregion

        #region Android

        public const string BIGTIME_ANDROID_ID = "YOUR_ANDROID_APP_ID";

        #endregion

        /// <summary>
        /// Underlying values follow declaration order (NONE 0, TOP 1, MID 2, BTM 3), so reordering
        /// changes any stored or compared integer.
        /// </summary>
        public enum TUTORIAL_MASK
        {
            NONE,
            TOP,
            MID,
            BTM
        }

        public static TUTORIAL_MASK FIRST_TUTORIAL = TUTORIAL_MASK.NONE;

        public static Winner CURRENT_TALNETRO;
        public static int CURRENT_TALNETRO_PAGE = 0;

        /// <summary>
        /// Nested static class, so callers write Constants.SceneName.MAIN and share one spelling of
        /// each scene name.
        /// </summary>
        public static class SceneName
        {
            public const string INTRO = "Intro";
            public const string MAIN = "Main";
            public const string GAME = "Game";
            public const string DAILY = "DailyBonus";
        }


        /// <summary>
        /// A struct in a static field. Calling its methods through Constants.CASH_DATA changes the
        /// stored value, but copying it to a local first changes only the copy.
        /// </summary>
        public static CashData CASH_DATA;

        public static AdShowList AD_LISTS;

        public static string FACEBOOK_TEXT = string.Empty;
        public static string TWITTER_TEXT = string.Empty;

        public static DailyInfo? DAILY_INFO;
        public static bool PLAYER_DATA_SET = false;

        #region Score and Level
        public const string MINIGAME_NOPLTF_SCORE_KEY = "mg_pltf_s";
        public const string MINIGAME_NOPLTF_HIHGSCORE_KEY = "mg_pltf_hs";
        public const int MAX_LOCAL_LEVEL = 6000;
#endregion

        public const float TIME_SKIP_ADD_CREDIT = 300f;
        public const float TIME_SKIP_ADD_CREDIT_ANNOUCEMENT = 900f;
    }

    /// <summary>
    /// Cash figures are kept as encrypted strings and decrypted on each property read.
    /// default(CashData) leaves every field null; the getters then report 0, except
    /// CashConstantAmount (0.1) and CashEmail (an empty string).
    /// </summary>
    public struct CashData
    {
        #region Cash
        /// <summary>
        /// The email is the one field stored as given rather than encrypted.
        /// </summary>
        private string _cashEmail;
        private string _cashBalance;
        private string _cashedoutBalance;
        private string _pendingBalance;

        private string _cashConAmt;
        private string _cashConTkt;

        private string _cashWithDrawAmt;

        /// <summary>
        /// Every parameter is optional, but new CashData() with no arguments uses the struct's
        /// implicit parameterless constructor, not this one. These defaults (cashConAmt 0.10,
        /// cashConTkt 10000) apply only when at least one argument is passed.
        /// </summary>
        public CashData(float cashBalance = 0, float cashedoutBalance = 0,
            float pendingBalance = 0, float cashConAmt = 0.10f, string cashEmail = "", 
            float cashWithDraw = 0, long cashConTkt = 10000)
        {
            _cashBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cashBalance);
            _cashedoutBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cashedoutBalance);
            _pendingBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, pendingBalance);

            _cashConAmt = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cashConAmt);
            _cashWithDrawAmt = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cashWithDraw);
            _cashEmail = cashEmail;
            _cashConTkt = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cashConTkt);
        }

        /// <summary>
        /// Only records the withdrawal; the balances change when UpdateCashData runs.
        /// </summary>
        public void SetCashWithDraw(float withDraw)
        {
            _cashWithDrawAmt = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, withDraw);
        }

        /// <summary>
        /// Simulation for the server
        /// </summary>
        public void UpdateCashData()
        {
            // Moves the recorded withdrawal from CashBalance to PendingBalance. With balance 5.0,
            // pending 1.0 and withdrawal 2.0, the balance becomes 3.0 and pending becomes 3.0. The
            // withdrawal amount is not cleared, so a second call moves it again, and nothing stops
            // the balance going below zero.
            float withDraw = string.IsNullOrEmpty(_cashWithDrawAmt) ? 0 : Encryption.DecryptFloat(Constants.KEY_1, Constants.KEY_2, _cashWithDrawAmt);
            float currentBalance = CashBalance - withDraw;
            float currentPendingBalance = PendingBalance + withDraw;

            _cashBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, currentBalance);
            _pendingBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, currentPendingBalance);
        }

        /// <summary>
        /// Decrypts, adds and re-encrypts; a negative amount lowers the balance with no floor.
        /// </summary>
        public void AddCashBalance(float amount)
        {
            float cur = CashBalance + amount;
            _cashBalance = Encryption.Encrypt(Constants.KEY_1, Constants.KEY_2, cur);
        }


        #endregion

        #region Get Set

        /// <summary>
        /// Null reads back as an empty string; the setter stores the value unencrypted.
        /// </summary>
        public string CashEmail
        {
            get { return string.IsNullOrEmpty(_cashEmail) ? string.Empty : _cashEmail; }
            set { _cashEmail = value; }
        }

        public float CashBalance
        {
            get { return string.IsNullOrEmpty(_cashBalance) ? 0 : Encryption.DecryptFloat(Constants.KEY_1, Constants.KEY_2, _cashBalance); }
        }

        public float CashedOutBalance
        {
            get { return string.IsNullOrEmpty(_cashedoutBalance) ? 0 : Encryption.DecryptFloat(Constants.KEY_1, Constants.KEY_2, _cashedoutBalance); }
        }

        public float PendingBalance
        {
            get { return string.IsNullOrEmpty(_pendingBalance) ? 0 : Encryption.DecryptFloat(Constants.KEY_1, Constants.KEY_2, _pendingBalance); }
        }

        public long CashConstantTicket
        {
            // Falls back to 0 when empty, not to the constructor's 10000 default.
            get { return string.IsNullOrEmpty(_cashConTkt) ? 0 : Encryption.DecryptLong(Constants.KEY_1, Constants.KEY_2, _cashConTkt); }
        }

        public float CashConstantAmount
        {
            // Falls back to 0.1 when empty, the same figure as the constructor's cashConAmt
            // default, while the other numeric getters fall back to 0.
            get { return string.IsNullOrEmpty(_cashConAmt) ? 0.1f : Encryption.DecryptFloat(Constants.KEY_1, Constants.KEY_2, _cashConAmt); }
        }
        #endregion
    }

    /// <summary>
    /// Phone Contact List
    /// </summary>
    public class PhoneContactList
    {
        /// <summary>
        /// Public, unchecked fields; phones must not be null when nameAndLastAndData is read, since
        /// it reads phones.Length.
        /// </summary>
        public string fName;
        public string lName;
        public string[] phones;

        /// <summary>
        /// Joins first and last name with a space, and drops a part that is exactly one space:
        /// fName " " and lName "Ray" gives "Ray". A null part is joined as empty text, so fName
        /// null and lName "Ray" gives " Ray".
        /// </summary>
        public string name
        {
            get
            {
                string allName = fName + ' ' + lName;

                if (fName == " ")
                {
                    allName = lName;
                }
                else if (lName == " ")
                {
                    allName = fName;
                }

                return allName;
            }
        }

        public string nameAndLast
        {
            get
            {
                // The raw parts joined by '|', e.g. "Ann|Ray"; no trimming or checks.
                string allName = fName + '|' + lName;
                return allName;
            }
        }

        public string nameAndLastAndData
        {
            get
            {
                // Adds two "$&$"-separated fields after first|last. With phones {"1","2"} the
                // result is "Ann|Ray$&$1,2$&$1,2", with the comma-joined list twice. With no
                // phones it is "Ann|Ray$&$@$&$-".
                string allName = fName + '|' + lName;

                if (phones.Length > 0)
                {
                    string p = string.Empty;

                    // Commas go only between items: every phone except the last gets a trailing
                    // comma.
                    for (int i = 0; i < phones.Length; i++)
                    {
                        if (i == phones.Length - 1)
                        {
                            p += phones[i];
                        }
                        else
                        {
                            p += phones[i] + ",";
                        }
                    }

                    allName += "$&$" + p + "$&$" + p;
                }
                else
                {
                    allName += "$&$" + "@$&$" + "-";
                }


                return allName;
            }
        }
    }

    /// <summary>
    /// Email Contact List
    /// </summary>
    public class EmailContactList
    {
        /// <summary>
        /// Same layout as PhoneContactList but holding email entries; emails must not be null when
        /// nameAndLastAndData is read.
        /// </summary>
        public string fName;
        public string lName;
        public string[] emails;

        /// <summary>
        /// Same rule as PhoneContactList.name: a part that is exactly one space is dropped, and a
        /// null part becomes empty text.
        /// </summary>
        public string name
        {
            get
            {
                string allName = fName + ' ' + lName;

                if (fName == " ")
                {
                    allName = lName;
                }
                else if (lName == " ")
                {
                    allName = fName;
                }

                return allName;
            }
        }

        public string nameAndLast
        {
            get
            {
                string allName = fName + '|' + lName;
                return allName;
            }
        }

        public string nameAndLastAndData
        {
            get
            {
                // Unlike the phone version, the third field is "-" in both branches. With emails
                // {"e1","e2"} the result is "Ann|Ray$&$e1,e2$&$-", and with none it is
                // "Ann|Ray$&$@$&$-".
                string allName = fName + '|' + lName;

                if (emails.Length > 0)
                {
                    string p = string.Empty;

                    for (int i = 0; i < emails.Length; i++)
                    {
                        if (i == emails.Length - 1)
                        {
                            p += emails[i];
                        }
                        else
                        {
                            p += emails[i] + ",";
                        }
                    }

                    allName += "$&$" + p + "$&$" + '-';
                }
                else
                {
                    allName += "$&$" + "@$&$" + '-';
                }


                return allName;
            }
        }
    }
}
