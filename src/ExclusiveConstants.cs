/*
 * Holds app-wide settings in static fields: mode flags, store and build version values, package
 * and store identifiers, event names, challenge and reward values, ad frequencies, service keys
 * and a target frame rate. The flags are static fields, so they can change at run time. The rest
 * are const, so their values are compiled into every place that reads them.
 */
using UnityEngine;

public static class ExclusiveConstants
{
    public static bool MINI_GAME_DEV_MODE = false;
    public static bool CAPTURE_APP_PREVIEW_MODE = false;
    public static bool CAPTURE_CROSS_PROMO_MODE = false;
    public static bool MINI_GAME_HAS_LEVELS = false;
    public static bool LOAD_FROM_RESOURCES = true;
    public static bool SINGLE_GAME_PLATFORM = true;

    public const string DB_APP_VERSION = "1.0.9";
    public const string STORE_VERSION_NUM = "1.0.9";

    public const int ANDROID_BUILD_VERSON_CODE = 3;
    public const string APPLE_BUILD_VERSON_NUMBER = "1.0.0";

    public const string PRODUCT_NAME = "talnetro-games-36";
    public const string PACKAGE = "com.fenletra.daringdescent";
    public const string APPLE_ID = "YOUR_APPLE_APP_ID";
    public const string ANDROID_ID = "com.fenletra.daringdescent";

    public const bool MINI_GAME_LEVEL_LEADERBOARD = false;


    /// <summary>
    /// The score, challenge and character-bonus names are also keys in ExclusiveTicketEvent's
    /// table, so changing them changes those keys.
    /// </summary>
    public const string MINIGAME_ID = "GameDaringDescent";
    public const string MINIGAME_SCORE_EVENT = "GameDaringDescent-ScoreEvent";
    public const string MINIGAME_CHARACTER_BONUS = "GameDaringDescent-CharacterBonus";
    public const string MINIGAME_CHALLENGE = "GameDaringDescent-Challenge";
    public const string MINIGAME_NAME = "DaringDescent";

    public const int MINIGAME_REWARD_INDEX = 27;
    public const string MINIGAME_REWARD_EVENT_ID = "user_bonus_sp26";
    public const string MINIGAME_REWARD_EVENT_CODE = "sp26";
    /// <summary>
    /// The first challenge value is 20, and each later step adds 20.
    /// </summary>
    public const int MINIGAME_FIRST_CHALLENGE = 20;
    public const int MINIGAME_CHALLENGE_INCREASE_BY = 20;
    public const string MINIGAME_BACKGROUND_MUSIC_PATH = "";
    public const string MINIGAME_BACKGROUND_MUSIC_FILE = "";
    /// <summary>
    /// Ad frequencies as plain counts: 4 for video and 2 for interstitial.
    /// </summary>
    public const int VIDEO_AD_FREQUENCY = 4;
    public const int INTERSTITIAL_AD_FREQUENCY = 2;


    public const string ANDROID_SUPERSONIC_KEY = "YOUR_ANDROID_SUPERSONIC_KEY";
    public const string APPLE_SUPERSONIC_KEY = "YOUR_APPLE_SUPERSONIC_KEY";

    public const string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
    public const string GOOGLE_PROJECT_NUMBER = "YOUR_GOOGLE_PROJECT_NUMBER";

    public const string ANDROID_TAPRESEARCH_TOKEN = "";
    public const string APPLE_TAPRESEARCH_TOKEN = "";

    public const string SOOMLA_APP_KEY = "YOUR_SOOMLA_APP_KEY";

    public const string KIIP_APPLE_KEY = "YOUR_KIIP_APPLE_KEY";
    public const string KIIP_APPLE_SECRET = "YOUR_KIIP_APPLE_SECRET";

    public const string KIIP_ANDROID_KEY = "YOUR_KIIP_ANDROID_KEY";
    public const string KIIP_ANDROID_SECRET = "YOUR_KIIP_ANDROID_SECRET";

    /// <summary>
    /// Frame rate that the quality manager targets, 60 frames per second.
    /// </summary>
    public const int QUALITY_MANAGER_TARGET_FRAMERATE = 60;

}
