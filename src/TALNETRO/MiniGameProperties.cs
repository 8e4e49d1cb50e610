/*
 * Loads a per-build configuration once from the MiniGameData text resource by deserializing its
 * JSON with Json.NET. It exposes the settings through accessor methods, most of which fall back to
 * a default when the data's ToString is empty. Instance finds or creates the component and
 * triggers the load if it has not happened yet, and Awake loads as well, so either path leaves
 * DataLoaded true. Awake also chooses which network achievement callbacks to listen to, and
 * GetGameAchievements makes the request on the same flag. The callbacks store the reply in
 * AchievementData and, on single-game builds, notify the mini-game manager. SaveGameAchievements
 * throttles uploads with a counter persisted in PlayerPrefs.
 */
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

namespace TALNETRO {
	public class MiniGameProperties : MonoBehaviour {
		private static MiniGameProperties _instance;

		private MiniGameData _exclusiveMiniGameData;
	
		/// <summary>
		/// Holds the last achievement data received from or sent to the server. Empty means nothing
		/// is known, which lets the next differing save upload at once.
		/// </summary>
		private string _achievementOnDB = string.Empty;

		/// <summary>
		/// Counts SaveGameAchievements calls that carry data. It is persisted, so throttling
		/// carries over between launches.
		/// </summary>
		private int _saveCount;
		
		/// <summary>
		/// With data already known, an upload happens at most once per this many calls.
		/// </summary>
		private int MAX_SAVECOUNT = 2;
		
		private bool _dataLoaded;

		private float _playingTimeSinceLastAd;

		public static MiniGameProperties Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType(typeof(MiniGameProperties)) as MiniGameProperties;
					
					if (_instance == null) {
						GameObject propertiesObject = new GameObject("MiniGameProperties");
						_instance = propertiesObject.AddComponent<MiniGameProperties>();
					}
				}
				
				// Ensures the config is loaded however the instance was obtained.
				// LoadExclusiveGameData is guarded by DataLoaded, so the actual load runs at most
				// once.
				if (!_instance.DataLoaded) {
					_instance.LoadExclusiveGameData();
				}
				
				return _instance;
			}
		}

		public MiniGameData ExclusiveMiniGameData
		{
			get{ return _exclusiveMiniGameData; }
		}

		public string AchievementData
		{
			get{ return _achievementOnDB; }
		}

		public bool DataLoaded {
			get {
				return _dataLoaded;
			}
		}

		public float PlayingTimeSinceLastAd {
			get { return _playingTimeSinceLastAd; }
			set { _playingTimeSinceLastAd = value; }
		}

		private void Awake() {
			_achievementOnDB = string.Empty;

			// Restores the throttle counter saved by SaveGameAchievements; it is 0 when nothing is
			// stored.
			_saveCount = PlayerPrefs.GetInt("asck",0);
			LoadExclusiveGameData();

			// Leaderboard achievements take precedence: if both flags are set, only the high-score
			// callbacks are hooked. GetGameAchievements makes the same choice.
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				if(_exclusiveMiniGameData.leaderboardAchievements) {
					NetworkCommunication.OnGetHighScoreSucceed += OnGetGameAchievementsSucceed;
					NetworkCommunication.OnGetHighScoreFailed += OnGetGameAchievementsFailed;
				}
				else if(_exclusiveMiniGameData.uniqueAchievements) {
					NetworkCommunication.OnGetAchievementSucceed += OnGetGameAchievementsSucceed;
					NetworkCommunication.OnGetAchievementFailed += OnGetGameAchievementsFailed;
				}
			}

			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// DataLoaded is set even when the resource is missing, so a missing asset is not retried
		/// and the accessors work with whatever the field holds.
		/// </summary>
		private void LoadExclusiveGameData() {
			if(!DataLoaded) {
				TextAsset textAsset = Resources.Load<TextAsset>("MiniGameData");
				if(textAsset != null) {
					_exclusiveMiniGameData = JsonConvert.DeserializeObject<MiniGameData>(textAsset.text);
				}
				
				_dataLoaded = true;
				PlatformDebugConsole.Print("############################## MINI GAME DATA LOADED ###################", false);
			}
		}

		public bool HasLevels() {
			// Treats data as present unless ToString returns exactly the empty string.
			if(_exclusiveMiniGameData.ToString() != string.Empty) {
				return _exclusiveMiniGameData.hasLevels;
			}
			return false;
		}

		public bool HasAchievements() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.leaderboardAchievements || 
					_exclusiveMiniGameData.uniqueAchievements;
			}
			return false;
		}

		public string ChallengeType() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.challengeType)) 
			{
				return _exclusiveMiniGameData.challengeType;
			}
			return string.Empty;
		}
	
		public string ChallengeItem() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.challengeItem)) 
			{
				return _exclusiveMiniGameData.challengeItem;
			}
			return string.Empty;
		}

		public bool ChallengeIsAchievement() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.leaderboardAchievements || 
					_exclusiveMiniGameData.uniqueAchievements;
			}
			return false;
		}

		/// <summary>
		/// Returns the configured array itself rather than a copy, so any caller that changes it
		/// changes the shared config.
		/// </summary>
		public int[] SpecialChallengeNums() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()))
				return _exclusiveMiniGameData.specialChallengeNums;

			return new int[0];
		}

		public int MaxLevel() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.maxLevel;
			}
			return 0;
		}
		
		public string GameScene() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.gameScene;
			}
			return string.Empty;
		}

		public bool ShowOnlyInterstitials() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.interstitialOnly;
			}
			return false ;		
		}
	
		public int GetAdInterval() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.adInterval;
			}
			return 0 ;		
		}

		public bool UseGameCameraAdjuster() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.useGameCameraAdjuster;
			}
			return false ;		
		}

		public bool KeepGameCameraBackground() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.keepGameCameraBackground;
			}
			return false ;		
		}

		public bool UseVerticalBars() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.useVerticalBars;
			}
			return false ;		
		}

		public bool UseCrashlytics() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.useCrashlytics;
			}
			return false ;		
		}

		/// <summary>
		/// Sends one request. The reply arrives through whichever NetworkCommunication callbacks
		/// Awake registered for the same flag, so both must agree on that flag.
		/// </summary>
		public void GetGameAchievements() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				if(_exclusiveMiniGameData.leaderboardAchievements) {
					NetworkCommunication.Instance.GetUserScoreLB("GameDaringDescent");
				}
				else if(_exclusiveMiniGameData.uniqueAchievements) {
					NetworkCommunication.Instance.GetUserAchievement("GameDaringDescent");
				}
			}
		}

		/// <summary>
		/// Stores the server data so later saves compare against it. On single-game builds it then
		/// asks the mini-game manager to read it, which needs DraneVelConnector.MiniGameManager to
		/// have been set.
		/// </summary>
		public void OnGetGameAchievementsSucceed(string data) {
			_achievementOnDB = data;

			if(ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				DraneVelConnector.Instance.MiniGameManager.SetAchievementData();
			}
		}

		/// <summary>
		/// A failure clears the known data, so the next differing save uploads right away, whatever
		/// the counter says.
		/// </summary>
		public void OnGetGameAchievementsFailed() {
			_achievementOnDB = string.Empty;

			if(ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				DraneVelConnector.Instance.MiniGameManager.SetAchievementData();
			}
		}

		/// <summary>
		/// Example with MAX_SAVECOUNT 2 and data already known: the first differing call raises the
		/// count to 1 and skips. The second raises it to 2, resets it to 0 and uploads. Data equal
		/// to the stored copy never uploads but still advances the counter. Games without unique
		/// achievements only update the counter.
		/// </summary>
		public void SaveGameAchievements(string achievementData) {
			if(string.IsNullOrEmpty(achievementData))
				return;

			_saveCount++;

			if(_exclusiveMiniGameData.uniqueAchievements && achievementData != _achievementOnDB) {
				bool saveData = false;
				if(_saveCount >= MAX_SAVECOUNT) {
					_saveCount = 0;
					saveData = true;
				}

				if(string.IsNullOrEmpty(_achievementOnDB)) {
					saveData = true;
				}

				if(saveData) {
					// Updating the stored copy before the request makes later identical saves skip
					// without waiting for a server reply.
					_achievementOnDB = achievementData;	
					NetworkCommunication.Instance.AddUserAchievement("GameDaringDescent",achievementData);
				}
			}
			
			// Persists the counter on every call that carries data, including calls that did not
			// upload.
			PlayerPrefs.SetInt("asck",_saveCount);
		}

		public string AdmoAppId() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.admobAndroidAppId;
			}
			return string.Empty ;		
		}

		public string AdmobBannerId() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.admobAndroidBannerId;
			}
			return string.Empty ;		
		}

		public string AdmobInterstitalId() {
			return string.Empty;
		}

		public string AdmobVideoId() {
			return string.Empty;
		}

		public bool ShowFunText() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
			}
			return false ;		
		}

		public float RepeatPlayFactor() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.repeatPlayFactor;
			}
			return 0.0f ;		
		}

		public int RepeatPlayMinScoreTicket() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.repeatPlayMinScoreTicket;
			}
			// Returns -1 when the data is absent, distinct from any configured minimum of 0.
			return -1 ;		
		}

		public bool HidePlatformVisually() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.hidePlatform)) 
			{
				// Substring rule: a value containing android or both anywhere turns the flag on.
				// Values naming neither leave it false.
				return _exclusiveMiniGameData.hidePlatform.Contains("android") || _exclusiveMiniGameData.hidePlatform.Contains("both");
			}
			return false ;
		}

		public bool FormatContestRules() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.formatContestRules;
			}
			return false;
		}

		public bool CanShowForcedAds() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.stopForcedAdsFor)) 
			{
				// Inverted form of the platform rule: forced ads are allowed unless the value
				// mentions android or both. They are also allowed when the value is empty or the
				// data is missing.
				return !(_exclusiveMiniGameData.stopForcedAdsFor.Contains("android") || _exclusiveMiniGameData.stopForcedAdsFor.Contains("both"));
			}
			return true;
		}

		public bool HideBigTimeVisually() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.hideBigTimeVisuallyFor)) 
			{
				return _exclusiveMiniGameData.hideBigTimeVisuallyFor.Contains("android") || _exclusiveMiniGameData.hideBigTimeVisuallyFor.Contains("both");
			}
			return false ;
		}

		public string SpecialiOSName() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
			}
			return string.Empty;
		}

		public bool ShowDraneVelsSplashScreen() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.showDraneVelsSplashScreenFor)) 
			{
				return _exclusiveMiniGameData.showDraneVelsSplashScreenFor.Contains("android") || _exclusiveMiniGameData.showDraneVelsSplashScreenFor.Contains("both");
			}
			return false ;
		}

		public bool DisablePushRegistrations() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.disablePushRegistrationsFor)) 
			{
				return _exclusiveMiniGameData.disablePushRegistrationsFor.Contains("android") || _exclusiveMiniGameData.disablePushRegistrationsFor.Contains("both");
			}
			return false ;
		}

		public bool PlatformTutorialDisabled() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.disablePlatformTutorialFor)) 
			{
				// Same substring rule as the other per-platform flags, so a value such as both
				// disables the platform tutorial here.
				return _exclusiveMiniGameData.disablePlatformTutorialFor.Contains("android") || _exclusiveMiniGameData.disablePlatformTutorialFor.Contains("both");
			}
			return false ;
		}

		public bool DisableWallet() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.removeWalletFor)) 
			{
				return _exclusiveMiniGameData.removeWalletFor.Contains("android") || _exclusiveMiniGameData.removeWalletFor.Contains("both");
			}
			return false ;
		}

		public bool InviteFriendsDisabled() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.disableInviteFriendsFor)) 
			{
				return _exclusiveMiniGameData.disableInviteFriendsFor.Contains("android") || _exclusiveMiniGameData.disableInviteFriendsFor.Contains("both");
			}
			return false ;
		}

		public bool DeemphasizedUI() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.deemphasizeUIFor)) 
			{
				return _exclusiveMiniGameData.deemphasizeUIFor.Contains("android") || _exclusiveMiniGameData.deemphasizeUIFor.Contains("both");
			}
			return false ;
		}

		public string AppFlyerDevKey() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString())) {
				return _exclusiveMiniGameData.appsFlyerDevKey;
			}
			return string.Empty;
		}

		public bool ColourCustomUI() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.enableCustomUIColouringFor)) 
			{
				return _exclusiveMiniGameData.enableCustomUIColouringFor.Contains("android") || _exclusiveMiniGameData.enableCustomUIColouringFor.Contains("both");
			}
			return false ;
		}

		public bool LoadMiniGameAtLaunch() {
			if(!string.IsNullOrEmpty(_exclusiveMiniGameData.ToString()) && 
			   !string.IsNullOrEmpty(_exclusiveMiniGameData.loadMiniGameAtLaunchFor)) 
			{
				// Same per-platform substring rule; an empty or missing value keeps launch loading
				// off.
				return _exclusiveMiniGameData.loadMiniGameAtLaunchFor.Contains("android") || _exclusiveMiniGameData.loadMiniGameAtLaunchFor.Contains("both");
			}
			return false ;
		}
	}
}
