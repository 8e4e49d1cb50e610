/*
 * Gathers the ids and small payload types that scenes, panels, popups, server calls and mini-games
 * pass between them. Enums name screens, popups, REST calls, characters, games, boosters, ad
 * networks and login types, and structs such as CreditCallBackData and FinalGameResults carry the
 * results of one game play. Nothing here runs: the types only fix the vocabulary that other code
 * switches on or fills in. Each enum member takes an implicit value counting up from 0 in
 * declaration order, except PLATFORM_TYPE.WEBPLAYER, which is set to 7. Inserting or reordering
 * members therefore changes the number of every later member. The List import serves
 * FreeStuffOfferData.
 */
using System.Collections.Generic;

namespace TALNETRO
{
    /// <summary>
    /// Asset id.
    /// </summary>
    public enum ASSET
    {
        /// <summary>
        /// Popup dialog.
        /// </summary>
        PopupDialog,
        /// <summary>
        /// Daily bonus.
        /// </summary>
        DailyBonus
    };

    /// <summary>
    /// Ad data to be used for Ad Mediation.
    /// </summary>
    public struct AdData
    {
        /// <summary>
        /// The eCPM value.
        /// </summary>
        public float ECPMs;

        /// <summary>
        /// Different Ad Providers' Priorities
        /// </summary>
        public AdProviders Providers;
    }

    /// <summary>
    /// Ad Providers.
    /// </summary>
    public enum AdProviders
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// RevMob
        /// </summary>
        RevMob,
        /// <summary>
        /// ChartBoost
        /// </summary>
        ChartBoost,
        /// <summary>
        /// Xplode
        /// </summary>
        Xplode,
        /// <summary>
        /// AdMob
        /// </summary>
        AdMob,
        /// <summary>
        /// AdColony
        /// </summary>
        AdColony,
        /// <summary>
        /// Vungle
        /// </summary>
        Vungle,
        /// <summary>
        /// Flurry
        /// </summary>
        Flurry,
        /// <summary>
        /// TapJoy
        /// </summary>
        TapJoy,
        /// <summary>
        /// iAd
        /// </summary>
        iAd,
        /// <summary>
        /// UnityAds
        /// </summary>
        UnityAds,
        /// <summary>
        /// AdRally
        /// </summary>
        AdRally,
        /// <summary>
        /// NativeX
        /// </summary>
        NativeX,
        /// <summary>
        /// SuperSonicAds
        /// </summary>
        SuperSonicAds
    };

    /// <summary>
    /// Birthday.
    /// </summary>
    public enum BIRTHDAY
    {
        /// <summary>
        /// Month, value can be 1 - 12
        /// </summary>
        MONTH,
        /// <summary>
        /// Day, value can be 1 - 31, depend on the month
        /// </summary>
        DAY,
        /// <summary>
        /// Year, value should be 4 digits (1900 - present)
        /// </summary>
        YEAR
    };

    /// <summary>
    /// Button that obtained from PopyDialog
    /// </summary>
    public enum BUTTON_NUM
    {
        /// <summary>
        /// No button pressed.
        /// </summary>
        NONE,
        /// <summary>
        /// Button one pressed.
        /// </summary>
        ONE,
        /// <summary>
        /// Button two pressed.
        /// </summary>
        TWO
    };

    /// <summary>
    /// Booster type.
    /// </summary>
    public enum BoosterType
    {
        /// <summary>
        /// No available booster to use.
        /// </summary>
        NONE,
        /// <summary>
        /// Deprecated.
        /// </summary>
        SUPER,
        /// <summary>
        /// Deprecated.
        /// </summary>
        MEGA,
        /// <summary>
        /// Deprecated.
        /// </summary>
		EPIC,
        /// <summary>
        /// 1.5x
        /// </summary>
        SUPER2X,
        /// <summary>
        /// 2x
        /// </summary>
        SUPER3X,
        /// <summary>
        /// 2.5x
        /// </summary>
        SUPER4X,
        /// <summary>
        /// 3x
        /// </summary>
        SUPER5X,
        /// <summary>
        /// 3.5x
        /// </summary>
        SUPER6X,
        /// <summary>
        /// 4x
        /// </summary>
        SUPER7X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA2X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA3X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA4X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA5X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA6X,
        /// <summary>
        /// Deprecated
        /// </summary>
        MEGA7X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC2X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC3X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC4X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC5X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC6X,
        /// <summary>
        /// Deprecated
        /// </summary>
        EPIC7X
    };

    /// <summary>
    /// Character.
    /// </summary>
    public enum CHARACTER
    {
        /// <summary>
        /// Frendal
        /// </summary>
        Frendal,
        /// <summary>
        /// Flora
        /// </summary>
        Flora,
        /// <summary>
        /// Boady
        /// </summary>
        Boady,
        /// <summary>
        /// George
        /// </summary>
        George,
        /// <summary>
        /// Ayce
        /// </summary>
        Ayce,
        /// <summary>
        /// Luna
        /// </summary>
        Luna,
        /// <summary>
        /// Pops
        /// </summary>
        Pops,
        /// <summary>
        /// Celeste
        /// </summary>
        Celeste,
        /// <summary>
        /// Phil
        /// </summary>
        Phil,
        /// <summary>
        /// Nolyc
        /// </summary>
        Nolyc,
        /// <summary>
        /// Doge
        /// </summary>
        Doge
    };

    /// <summary>
    /// Contact type.
    /// </summary>
    public enum CONTACT_TYPE
    {
        /// <summary>
        /// By SMS
        /// </summary>
        SMS,
        /// <summary>
        /// By Email
        /// </summary>
        EMAIL
    };

    /// <summary>
    /// Credit call back data for mini game.
    /// </summary>
    public struct CreditCallBackData
    {
        /// <summary>
        /// Game Id.
        /// </summary>
        public string GameId;

        /// <summary>
        /// Event Id, defined by the game (Default to 1)
        /// </summary>
        public string EventId;

        /// <summary>
        /// Number of tickets (Non-paid credits) to give.
        /// </summary>
        public int Number;

        /// <summary>
        /// Character's slots for the game, only take into affect if Event Id is Invalid.
        /// </summary>
        public int Slots;

        /// <summary>
        /// Character that played the game.
        /// </summary>
        public int CharacterID;

        /// <summary>
        /// Game score.
        /// </summary>
        public long GameScore;

        /// <summary>
        /// Game play time.
        /// </summary>
        public long GamePlayTime;

        /// <summary>
        /// Game play Id (used to avoid duplication).
        /// </summary>
        public string GamePlayID;

        /// <summary>
        /// Applied booster id (optional, can be null).
        /// </summary>
        public string BoosterID;

        /// <summary>
        /// Time stamp for the game play.
        /// </summary>
        public string TimeStamp;
    };

    /// <summary>
    /// Deprecated.
    /// </summary>
    public enum CustomUITypes
    {
        /// <summary>
        /// IMAGES has the value 0, so it is what a default CustomUITypes holds.
        /// </summary>
        IMAGES,

        /// <summary>
        /// TEXT is 1; a member inserted above it would shift that number.
        /// </summary>
        TEXT
    };

    /// <summary>
    /// Encrypt type
    /// </summary>
    public enum ENCRYPTTYPE
    {
        /// <summary>
        /// No encryption done on the object.
        /// </summary>
        NONE,
        /// <summary>
        /// Object holds a double value.
        /// </summary>
        DOUBLE,
        /// <summary>
        /// Object holds a float value.
        /// </summary>
        FLOAT,
        /// <summary>
        /// Object holds a int value.
        /// </summary>
        INT,
        /// <summary>
        /// Object holds a string value.
        /// </summary>
        STRING,
        /// <summary>
        /// Object holds a long value.
        /// </summary>
        LONG
    };

    /// <summary>
    /// Easing method.
    /// </summary>
    public enum EaseType
    {
        /// <summary>
        /// linear.
        /// </summary>
    	None,
        /// <summary>
        /// Starting from slow.
        /// </summary>
        In,
        /// <summary>
        /// Ending with slow.
        /// </summary>
        Out,
        /// <summary>
        /// Slow at both start and end.
        /// </summary>
        InOut
    };

    /// <summary>
    /// Data to be returned after a game play
    /// </summary>
    public struct FinalGameResults
    {
        //The character played
        public string CharacterID;

        //The game score
        public string GameScore;

        //The game play time
        public string GamePlayTime;

        //The game play id
        public string GamePlayID;

        //The boosters used
        public string BoosterID;
	};

    /// <summary>
    /// Deprecated.
    /// </summary>
    public struct FreeStuffOfferData
    {
        /// <summary>
        /// List is a reference type, so in a default FreeStuffOfferData offers is null and must be
        /// given a new list before items are added or it is enumerated; copies of the struct share
        /// the same list.
        /// </summary>
        public List<FreeStuffOffer> offers;
    }

    /// <summary>
    /// info for the game screen
    /// </summary>
    public struct GameHelpData
    {
        //keep the fingers index same as actions.
        //drag will take the following finger as the end location
        //hold will take the following 2 fingers as duration 
        //if needed you need to add fingers index
        public GameHelpFinger[] fingers;

        //the help text
        public GameHelpText text;
    }

    /// <summary>
    /// Deprecated.
    /// </summary>
    public struct GameHelpText
    {
        /// <summary>
        /// Each language has its own string, and each is null until set, so code that picks a line
        /// by language must handle a null entry for any language that was never filled in.
        /// </summary>
        public string zhCHS;
        public string de;
        /// <summary>
        /// en has no special standing in this struct; nothing here falls back to it when another
        /// language's entry is null.
        /// </summary>
        public string en;
        public string es;
        public string fr;
        public string it;
        public string ja;
        public string ko;
        public string pt;
        public string ru;
        /// <summary>
        /// zhCHT and zhCHS are separate fields, so filling one leaves the other null.
        /// </summary>
        public string zhCHT;
    }

    /// <summary>
    /// Game id
    /// </summary>
    public enum GameId
    {
        /// <summary>
        /// Bubbling Abyss
        /// </summary>
        BubblingAbyss,
        /// <summary>
        /// Gusty Groove
        /// </summary>
        GustyGrove,
        /// <summary>
        /// Beaming Boxes
        /// </summary>
        BeamingBoxes,
        /// <summary>
        /// RalteVel
        /// </summary>
        RalteVel,
        /// <summary>
        /// Kinetic Console
        /// </summary>
        KineticConsole,
        /// <summary>
        /// Rover Ranger
        /// </summary>
        RoverRanger,
        /// <summary>
        /// Galactic Gateways
        /// </summary>
        GalacticGateways,
        /// <summary>
        /// Chrono Combine
        /// </summary>
        ChronoCombine,
        /// <summary>
        /// Simple Strider
        /// </summary>
        SimpleStrider,
        /// <summary>
        /// Creation Station
        /// </summary>
        CreationStation,
        /// <summary>
        /// Depth Dodge
        /// </summary>
        DepthDodge,
        /// <summary>
        /// Outer Orbit
        /// </summary>
        OuterOrbit,
        /// <summary>
        /// Terra Rova
        /// </summary>
        TerraRova,
        /// <summary>
        /// Thrust Vector
        /// </summary>
        ThrustVector,
        /// <summary>
        /// Total Recall
        /// </summary>
        TotalRecall,

        /// <summary>
        /// Deprecated
        /// </summary>
        Slot001,
        /// <summary>
        /// Deprecated
        /// </summary>
        MoreGames,
        /// <summary>
        /// Game id for a common mini game, if you want to setup multiple games, just add other id here.
        /// May need to edit some other scripts that have reference to this enum.
        /// </summary>
        MiniGame
	};

    /// <summary>
    /// Deprecated.
    /// </summary>
    public enum INVITE_STATUS
    {
        /// <summary>
        /// EARNED is 0, so a default INVITE_STATUS reads as EARNED; an invite whose status was
        /// never set looks earned rather than pending.
        /// </summary>
        EARNED,
        /// <summary>
        /// PENDING is 1, the only non-default value.
        /// </summary>
        PENDING
    };

    /// <summary>
    /// Login.
    /// </summary>
    public enum LOGIN_TYPE
    {
        /// <summary>
        /// Login type not set.
        /// </summary>
        NONE,
        /// <summary>
        /// Use register email to login.
        /// </summary>
        REGISTER_EMAIL,
        /// <summary>
        /// Use email to login.
        /// </summary>
        EMAIL,
        /// <summary>
        /// Use Facebook to login
        /// </summary>
        FACEBOOK,
        /// <summary>
        /// Use guest ID to login.
        /// </summary>
        GUEST
    };

    /// <summary>
    /// Data for each level of experience.
    /// </summary>
    public struct LevelInfo
    {
        /// <summary>
        /// Level number.
        /// </summary>
        public string Number;
        
        /// <summary>
        /// Starting exp for the specified level.
        /// </summary>
        public string StartXp;

        /// <summary>
        /// Ending exp for the specified level.
        /// </summary>
        public string EndXp;
    }
    
    /// <summary>
    /// Deprecated (data for mini game).
    /// </summary>
    public struct MiniGameData
    {
        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool hasLevels;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool leaderboardAchievements;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool uniqueAchievements;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool challengeIsAchievement;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public int[] specialChallengeNums;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string gameScene;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string challengeType;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string challengeItem;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool interstitialOnly;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public int maxLevel;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public int adInterval;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool useGameCameraAdjuster;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool keepGameCameraBackground;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool useVerticalBars;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool useCrashlytics;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAndroidAppId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAppleAppId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAndroidBannerId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAppleBannerId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAndroidInterstitalId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAppleInterstitalId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAndroidVideoId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string admobAppleVideoId;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool enableiOSFunText;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public float repeatPlayFactor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public int repeatPlayMinScoreTicket;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string hidePlatform;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public bool formatContestRules;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string stopForcedAdsFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string hideBigTimeVisuallyFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string specialiOSAppName;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string showDraneVelsSplashScreenFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string disablePushRegistrationsFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string disablePlatformTutorialFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string removeWalletFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string disableInviteFriendsFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string deemphasizeUIFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string appsFlyerDevKey;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string enableCustomUIColouringFor;

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string loadMiniGameAtLaunchFor;
    };

    /// <summary>
    /// Deprecated.
    /// </summary>
    public enum OFFER_TYPE
    {
        /// <summary>
        /// Members count up from 0: VIDEO is 0, TAPJOY is 9 and TAPRESEARCH_SURVEY is 12, so a
        /// default OFFER_TYPE is VIDEO.
        /// </summary>
        VIDEO,
        /// <summary>
        /// INVITE (1) and INVITE_50 (2) are distinct members, so a switch that handles invite
        /// offers must name both.
        /// </summary>
        INVITE,
        INVITE_50,
        /// <summary>
        /// FOLLOW_TWEET (3) and TWEET (4) are likewise separate values and are matched
        /// independently.
        /// </summary>
        FOLLOW_TWEET,
        TWEET,
        LIKE_FB,
        /// <summary>
        /// CONNECT_FB (6) sits between LIKE_FB (5) and SHARE_FB (7), so the three Facebook offers
        /// hold consecutive numbers only as long as nothing is inserted among them.
        /// </summary>
        CONNECT_FB,
        SHARE_FB,
        NATIVE_X,
        TAPJOY,
        SUPERSONIC_OFFERS,
        /// <summary>
        /// GAME_REWARD is 11; a new offer kind placed before it would renumber it and
        /// TAPRESEARCH_SURVEY.
        /// </summary>
        GAME_REWARD,
        /// <summary>
        /// TAPRESEARCH_SURVEY is the last member, so a new kind appended after it gets 13 and every
        /// existing number stays the same.
        /// </summary>
        TAPRESEARCH_SURVEY
    };

    /// <summary>
    /// Deprecated.
    /// </summary>
    public struct OfflineLevelData
    {
        /// <summary>
        /// level, min and max are long values, unlike LevelInfo, whose Number, StartXp and EndXp
        /// are strings that must be parsed before any comparison.
        /// </summary>
        public long level;
		/// <summary>
		/// Nothing in the struct ties min to max; any ordering between them has to be kept by the
		/// code that fills it.
		/// </summary>
		public long min;
		public long max;
	};

    /// <summary>
    /// Panel ID
    /// </summary>
    public enum PANEL
    {
        /// <summary>
        /// NONE is 0, so a PANEL field left unset reads as NONE rather than TUTORIAL. Panel numbers
        /// then run from TUTORIAL at 1 to HIGHSCORE at 32, and deprecated panels such as
        /// CHARTIY_SCROLL (25) and BANK (30) keep their slots, so the numbers after them don't
        /// move.
        /// </summary>
        NONE,
        /// <summary>
        /// The tutorial panel.
        /// </summary>
        TUTORIAL,
        /// <summary>
        /// The login choice panel.
        /// </summary>
        LOGIN_CHOICE,
        /// <summary>
        /// The register email panel.
        /// </summary>
        REGISTER_EMAIL,
        /// <summary>
        /// The login email panel.
        /// </summary>
        LOGIN_EMAIL,
        /// <summary>
        /// The forgot password panel.
        /// </summary>
        FORGOT,
        /// <summary>
        /// The agreement panel.
        /// </summary>
        AGREEMENT,
        /// <summary>
        /// The game selection panel.
        /// </summary>
        GAME_SELECTION,
        /// <summary>
        /// The winners list panel.
        /// </summary>
        WINNERS,
        /// <summary>
        /// The winner details panel.
        /// </summary>
        WINNER,
        /// <summary>
        /// The free stuff panel.
        /// </summary>
        FREE_STUFF,
        /// <summary>
        /// The account panel.
        /// </summary>
        ACCOUNT,
        /// <summary>
        /// The settings panel.
        /// </summary>
        SETTINGS,
        /// <summary>
        /// The invite friends panel.
        /// </summary>
        INVITE_FRIENDS,
        /// <summary>
        /// The invite status panel.
        /// </summary>
        INVITE_STATUS,
        /// <summary>
        /// The invite buttons panel.
        /// </summary>
        INVITE_BUTTONS,
        /// <summary>
        /// The contact list panel.
        /// </summary>
        CONTACT_LIST,
        /// <summary>
        /// The game title panel.
        /// </summary>
        GAME_TITLE,
        /// <summary>
        /// The pause panel.
        /// </summary>
        PAUSE,
        /// <summary>
        /// The leaderboard panel.
        /// </summary>
        LEADERBOARD,
        /// <summary>
        /// The game over panel.
        /// </summary>
        GAMEOVER,
        /// <summary>
        /// The talnetro vortex panel.
        /// </summary>
        TALNETRO_VORTEX,
        /// <summary>
        /// The daily bonus panel.
        /// </summary>
        DAILY_BONUS,
        /// <summary>
        /// The charity info panel.
        /// </summary>
        CHARITY_INFO,
        /// <summary>
        /// The charity pick panel.
        /// </summary>
        CHARITY_PICK,
        /// <summary>
        /// The charity scroll panel. Deprecated.
        /// </summary>
        CHARTIY_SCROLL,
        /// <summary>
        /// The login guest panel.
        /// </summary>
        LOGIN_GUEST,
        /// <summary>
        /// The register choice panel.
        /// </summary>
        REGISTER_CHOICE,
        /// <summary>
        /// The guest email panel.
        /// </summary>
        GUEST_REGISTER_EMAIL,
        /// <summary>
        /// The first tutorial panel. Deprecated.
        /// </summary>
        FIRST_TUTORIAL,
        /// <summary>
        /// The bank panel. Deprecated.
        /// </summary>
        BANK,
        /// <summary>
        /// The change language panel. Deprecated.
        /// </summary>
        LANGUAGE,
        /// <summary>
        /// The highscore panel.
        /// </summary>
        HIGHSCORE,
        /// <summary>
        /// The intro, before the main scene.
        /// </summary>
        INTRO,
        /// <summary>
        /// The loading screen.
        /// </summary>
        LOADING,
        /// <summary>
        /// No panel, before any login.
        /// </summary>
        NONE_LOGIN
    };

    /// <summary>
    /// Platform types
    /// </summary>
    public enum PLATFORM_TYPE
    {
        /// <summary>
        /// IOS
        /// </summary>
        IOS,
        /// <summary>
        /// Android
        /// </summary>
        ANDROID,
        /// <summary>
        /// Webplayer
        /// </summary>
        WEBPLAYER = 7
    };

    /// <summary>
    /// Point type
    /// </summary>
    public enum POINT_TYPE
    {
        /// <summary>
        /// First point of the connect two points in bezier curve.
        /// </summary>
        CONNER,
        /// <summary>
        /// Second point of the connect two points in bezier curve.
        /// </summary>
        BEZIER_CONNER
    };

    /// <summary>
    /// Popup panel
    /// </summary>
    public enum POPUP
    {
        /// <summary>
        /// No popup panel.
        /// </summary>
        NONE,
        /// <summary>
        /// Simple popup panel.
        /// </summary>
        SIMPLE_DIALOG,
        /// <summary>
        /// Info popup panel.
        /// </summary>
        INFO,
        /// <summary>
        /// Tutorial popup panel. Deprecated.
        /// </summary>
        INFO_TUTORIAL,
        /// <summary>
        /// Email fail popup panel.
        /// </summary>
        EMAIL_FAIL,
        /// <summary>
        /// Facebook fail popup panel.
        /// </summary>
        FB_FAILED,
        /// <summary>
        /// Booster epic popup panel.
        /// </summary>
        BOOSTER_EPIC,
        /// <summary>
        /// Booster mega popup panel.
        /// </summary>
        BOOSTER_MEGA,
        /// <summary>
        /// Booster super popup panel.
        /// </summary>
        BOOSTER_SUPER,
        /// <summary>
        /// Session expired popup panel.
        /// </summary>
        SESSION_EXPIRED,
        /// <summary>
        /// Version check fail popup panel.
        /// </summary>
        VERSION_NEED,
        /// <summary>
        /// Version check okay popup panel.
        /// </summary>
        VERSION_AVAILABLE,
        /// <summary>
        /// No connection popup panel.
        /// </summary>
        NO_INTERNET,
        /// <summary>
        /// Ticket earned popup panel. Deprecated.
        /// </summary>
        TICKET_EARNED,
        /// <summary>
        /// Frendal character received popup panel.
        /// </summary>
        GOT_FRENDAL,
        /// <summary>
        /// Flora character received popup panel.
        /// </summary>
        GOT_FLORA,
        /// <summary>
        /// Boady character received popup panel.
        /// </summary>
        GOT_BOADY,
        /// <summary>
        /// George character received popup panel.
        /// </summary>
        GOT_GEORGE,
        /// <summary>
        /// Ayce character received popup panel.
        /// </summary>
        GOT_AYCE,
        /// <summary>
        /// Luna character received popup panel.
        /// </summary>
        GOT_LUNA,
        /// <summary>
        /// Pops character received popup panel.
        /// </summary>
        GOT_POPS,
        /// <summary>
        /// Celeste character received popup panel.
        /// </summary>
        GOT_CELESTE,
        /// <summary>
        /// Phil character received popup panel.
        /// </summary>
        GOT_PHIL,
        /// <summary>
        /// Nolyc character received popup panel.
        /// </summary>
        GOT_NOLYC,
        /// <summary>
        /// Doge character received popup panel.
        /// </summary>
        GOT_DOGE,
        /// <summary>
        /// Gift introduction popup panel.
        /// </summary>
        REF_WELCOME,
        /// <summary>
        /// Gift redemption popup panel.
        /// </summary>
        REF_BONUS,
        /// <summary>
        /// New tutorial popup panel.
        /// </summary>
        NEW_TUTORIAL,
        /// <summary>
        /// Daily popup panel. Deprecated.
        /// </summary>
        DAILY,
        /// <summary>
        /// Charity popup panel. Deprecated.
        /// </summary>
        CHARITY,
        /// <summary>
        /// Unlock queen cashout panel.
        /// </summary>
        UNLOCK_CC,
        /// <summary>
        /// Unlock oasis oaks panel.
        /// </summary>
        UNLOCK_OO,
        /// <summary>
        /// Unlock depth dodge panel.
        /// </summary>
        UNLOCK_DD,
        /// <summary>
        /// Unlock simple strider panel.
        /// </summary>
        UNLOCK_SS,
        /// <summary>
        /// Unlock thrust vector panel.
        /// </summary>
        UNLOCK_TV,
        /// <summary>
        /// Unlock terra rova panel.
        /// </summary>
        UNLOCK_TOR,
        /// <summary>
        /// Unlock traveling ranger panel.
        /// </summary>
        UNLOCK_TR,
        /// <summary>
        /// Unlock divereal panel.
        /// </summary>
        UNLOCK_DED,
        /// <summary>
        /// Unlock balloon pop awesome panel.
        /// </summary>
        UNLOCK_BA,
        /// <summary>
        /// Unlock creation station panel.
        /// </summary>
        UNLOCK_CS,
        /// <summary>
        /// Invite friends popup panel.
        /// </summary>
        INVITE_FRIENDS,
        /// <summary>
        /// Character info popup panel.
        /// </summary>
        CHARACTER_INFO,
        /// <summary>
        /// Cash out popup panel.
        /// </summary>
        CASH_OUT,
        /// <summary>
        /// Slot no connection popup panel.
        /// </summary>
        SLOTS_NO_CONNECTION
    };

    /// <summary>
    /// Popup panel icon
    /// </summary>
    public enum POPUP_ICON
    {
        /// <summary>
        /// Information icon.
        /// </summary>
        INFO,
        /// <summary>
        /// No internet icon.
        /// </summary>
        NO_INTERNET,
        /// <summary>
        /// Star icon. Deprecated.
        /// </summary>
        STAR,
        /// <summary>
        /// Ticket icon. Deprecated.
        /// </summary>
        TICKET,
        /// <summary>
        /// Gear icon. Deprecated.
        /// </summary>
        GEAR,
        /// <summary>
        /// Daily icon. Deprecated.
        /// </summary>
        DAILY,
        /// <summary>
        /// Charity icon. Deprecated.
        /// </summary>
        CHARITY
    };

    /// <summary>
    /// Quality settings
    /// </summary>
    public enum QualitySetting
    {
        /// <summary>
        /// Highest setting. Deprecated.
        /// </summary>
        HIGH,
        /// <summary>
        /// Second highest setting. Deprecated.
        /// </summary>
        MEDIUM,
        /// <summary>
        /// Lowest setting. Deprecated.
        /// </summary>
        LOW
    };

    /// <summary>
    /// TALNETRO Rest IDs
    /// </summary>
    public enum REST
    {
        /// <summary>
        /// NONE is 0, so default(REST) is NONE and real calls start at REGISTER_APP, which is 1.
        /// Deprecated calls keep their slots, which holds the later numbers steady: ADD_CREDIT
        /// stays 14, and GET_TALNETRO_FS, the last member, stays 52.
        /// </summary>
        NONE,
        /// <summary>
        /// For registering app.
        /// </summary>
        REGISTER_APP,
        /// <summary>
        /// For registering user with using email.
        /// </summary>
        REGISTER_EMAIL,
        /// <summary>
        /// For log in using facebook.
        /// </summary>
        LOGIN_FB,
        /// <summary>
        /// For log in using email.
        /// </summary>
        LOGIN_EMAIL,
        /// <summary>
        /// Log out.
        /// </summary>
        LOGOUT,
        /// <summary>
        /// Back up account.
        /// </summary>
        BACKUP,
        /// <summary>
        /// Link account to facebook.
        /// </summary>
        SWITCH_TO_FB,
        /// <summary>
        /// Send user agreement to the server that connected with this app.
        /// </summary>
        AGREEMENT,
        /// <summary>
        /// Get user's general information.
        /// </summary>
        GET_USER_INFO,
        /// <summary>
        /// Obtain the current active pot information.
        /// </summary>
        GET_ACTIVE_POT,
        /// <summary>
        /// Obtain the average amount to win with the character level.
        /// </summary>
        GET_AVERAGE_TICKET,
        /// <summary>
        /// Get list of winners.
        /// </summary>
        GET_WINNER,
        /// <summary>
        /// Add user's score to the leader board server. Deprecated, use ADD_USER_SCORE_PA_LB instead.
        /// </summary>
        ADD_USER_SCORE_LB,
        /// <summary>
        /// Add credit to user's information. Deprecated.
        /// </summary>
        ADD_CREDIT,
        /// <summary>
        /// Get the list of converted gift.
        /// </summary>
        GET_REF_EARNED_LISTS,
        /// <summary>
        /// For liking the winner on social network.
        /// </summary>
        LIKE_WINNER,
        /// <summary>
        /// Reset password to default.
        /// </summary>
        RESET_PASSWORD,
        /// <summary>
        /// Use booster to gain more credit. Deprecated.
        /// </summary>
        ADD_AND_ACTIVATE_BOOSTER,
        /// <summary>
        /// Obtain current active booster. Deprecated.
        /// </summary>
        GET_ACTIVE_BOOSTER_SIMPLE,
        /// <summary>
        /// Register for push notification.
        /// </summary>
        SUBMIT_PUSH_INFO,
        /// <summary>
        /// Obtain ad account to show corresponding ad (include diabled ad).
        /// </summary>
        GET_CURRENT_COUNTDOWN,
        /// <summary>
        /// Verify and convert gift code to gift.
        /// </summary>
        ENTER_REF_CODE,
        /// <summary>
        /// Convert referral code to gift.
        /// </summary>
        ADD_PENDING_REF,
        /// <summary>
        /// For getting the user's information about referral code and sharing URL.
        /// </summary>
        GET_REF_INFO,
        /// <summary>
        /// Obtain the list of pending gift.
        /// </summary>
        GET_REF_PENDING_LISTS,
        /// <summary>
        /// Daily bonus.
        /// </summary>
        DAILY_BONUS,
        /// <summary>
        /// Deprecated.
        /// </summary>
        TUTORIAL_SAW,
        /// <summary>
        /// Obtain asset bundle from the server.
        /// </summary>
        GET_BUNDLE,
        /// <summary>
        /// Get callback with asset bundle downloaded. Deprecated.
        /// </summary>
        BUNDLE_LOADED,
        /// <summary>
        /// Get a random charity.
        /// </summary>
        GET_CHARITY,
        /// <summary>
        /// Send picked charity to the server.
        /// </summary>
        UPDATE_CHARITY,
        /// <summary>
        /// Login to TALNETRO with guest ID.
        /// </summary>
        LOGIN_GUEST,
        /// <summary>
        /// Deprecated.
        /// </summary>
        GET_USER_START,
        /// <summary>
        /// Deprecated.
        /// </summary>
        GET_USER_END,
        /// <summary>
        /// Deprecated.
        /// </summary>
        GET_USER_POT,
        /// <summary>
        /// Get text data with this account information.
        /// </summary>
        SOCIAL_TEXT,
        /// <summary>
        /// Add credit to bank from account with PayPal.
        /// </summary>
        DEPOSIT_BANK,
        /// <summary>
        /// Transfer credit from bank to account with PayPal.
        /// </summary>
        WITHDRAW_BANK,
        /// <summary>
        /// Inform the server about the new payment. Deprecated.
        /// </summary>
        CASH_CLAIM,
        /// <summary>
        /// Transfer credit to client with ID.
        /// </summary>
        TRANSFER_CASH,
        /// <summary>
        /// Obtain the list of earned gift. Deprecated.
        /// </summary>
        GET_EARNED_LISTS,
        /// <summary>
        /// Not used.
        /// </summary>
        TEST,
        /// <summary>
        /// Add app bonus to client.
        /// </summary>
        ADD_APP_BONUS_CREDIT,
        /// <summary>
        /// Check app version from specified platform.
        /// </summary>
        CHECK_APP_VERSION,
        /// <summary>
        /// Add user's score to the leader board server.
        /// </summary>
        ADD_USER_SCORE_PA_LB,
        /// <summary>
        /// Obtain product information.
        /// </summary>
        GET_PROD_INFO,
        /// <summary>
        /// Obtain user's score on leader board.
        /// </summary>
        GET_USER_SCORE_PA_LB,
        /// <summary>
        /// Deprecated.
        /// </summary>
        CHECK_BONUS_CREDIT,
        /// <summary>
        /// Obtain content data and show content page.
        /// </summary>
        GET_TALNETRO_ADS,
        /// <summary>
        /// Add user's achievement.
        /// </summary>
        ADD_USER_ACHIEVEMENT,
        /// <summary>
        /// Get user's achievement.
        /// </summary>
        GET_USER_ACHIEVEMENT,
        /// <summary>
        /// Not used.
        /// </summary>
        GET_TALNETRO_FS
    };

    /// <summary>
    /// Position of the robot.
    /// </summary>
    public enum ROBOT_POS
    {
        /// <summary>
        /// Robot at bottom left.
        /// </summary>
        BOTTOM_LEFT,
        /// <summary>
        /// Robot at bottom right.
        /// </summary>
        BOTTOM_RIGHT,
        /// <summary>
        /// Robot at top left.
        /// </summary>
        TOP_LEFT,
        /// <summary>
        /// Robot at top right.
        /// </summary>
        TOP_RIGHT
    };

    /// <summary>
    /// Scene
    /// </summary>
    public enum SCENE
    {
        /// <summary>
        /// The intro scene which contains the login/register panels.
        /// </summary>
        INTRO,
        /// <summary>
        /// The main scene, which contains the game options, account, charity selection, etc.
        /// </summary>
        MAIN,
        /// <summary>
        /// The game scene, where you choose your character, place your bet, and play the game.
        /// </summary>
        GAME,
        /// <summary>
        /// The daily bonus scene. Deprecated.
        /// </summary>
        DAILY,
        /// <summary>
        /// The loading scene.
        /// </summary>
        LOADING
    };

    /// <summary>
    /// Banks where the price was bought.
    /// </summary>
    public enum STORE_TYPE
    {
        /// <summary>
        /// Google Play.
        /// </summary>
        GoogleStore,
        /// <summary>
        /// Apple Store.
        /// </summary>
        AppleStore,
        /// <summary>
        /// Paypal.
        /// </summary>
        PayPalStore,
        /// <summary>
        /// Deprecated (never used).
        /// </summary>
        InternalStore
    };

    /// <summary>
    /// Deprecated (tutorial related).
    /// </summary>
    public enum TUTORIAL_MASK
    {
        /// <summary>
        /// Counts from NONE at 0 to BANK_BTN at 7. These are single values, not bit flags, because
        /// none of them is given a power-of-two value: TICKET (1) OR CHARITY (2) gives 3, which is
        /// POT, so masks cannot be combined with OR.
        /// </summary>
        NONE,
        TICKET,
        CHARITY,
        POT,
        /// <summary>
        /// The button entries run from CHARITY_BTN at 4 through BANK_BTN at 7, after the plain
        /// TICKET, CHARITY and POT entries.
        /// </summary>
        CHARITY_BTN,
        WINRS_BTN,
        HOME_BTN,
        BANK_BTN
    };

    /// <summary>
    /// Deprecated (tutorial related).
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        /// <summary>
        /// Runs from NONE at 0 to RELEASE at 5, again one kind at a time: TAP (2) OR DRAG (3) gives
        /// 3, the same as DRAG alone, so kinds cannot be merged into one value.
        /// </summary>
        NONE,
        MARKER,
        TAP,
        /// <summary>
        /// DRAG is 3 and HOLD is 4; a default TUTORIAL_TYPE is NONE, not either of these.
        /// </summary>
        DRAG,
        HOLD,
        RELEASE
    };

    /// <summary>
    /// Structure of the UI data.
    /// </summary>
    public struct UIData
    {
        /// <summary>
        /// Unique id.
        /// </summary>
        public string id;

        /// <summary>
        /// Unique colour id.
        /// </summary>
        public string colourID;
    };
}
