/*
 * Keeps the player's state for offline use in one OfflineCacheData object, stored through the
 * Encryption serialize helpers under a key the caller supplies. ClearData deletes that key from
 * PlayerPrefs. On first access the singleton loads a level table from Resources and stores each
 * level's numbers encrypted. Load restores saved data only when its UserId matches
 * NetworkCommunication's current user, and wipes it otherwise. Save copies profile, level, pot,
 * booster and challenge state before writing; the narrower Save*Only and UpdatePot methods refresh
 * one part. Pot fields are picked from the stored pot list by InitPots.
 */
using UnityEngine;
using Newtonsoft.Json;
using TALNETRO;

namespace TALNETRO
{
    public class OfflineCache
    {
        #region Instance
        private static OfflineCache _instance;
        public static OfflineCache Instance
        {
            get
            {
                // The instance is built by the Nested class's static field initializer, which the
                // runtime runs only once.
                return OfflineCache.Nested.instance;
            }
        }
        #endregion

        /// <summary>
        /// Every Encrypt and Decrypt call in this class uses this pair, so stored values are read
        /// back with the same pair.
        /// </summary>
        private const string SALT = "ENCRYPTION_SALT_PLACEHOLDER";
        private const string VECTOR = "ENCRYPTION_VECTOR_PLACEHOLDER";

        private OfflineCacheData _offlineData;
        /// <summary>
        /// UpdateOfflineLevelData reads level n at index n-1, so the table must be ordered by
        /// level.
        /// </summary>
        private LevelInfo[] _offlineLevelData;

        private Pot _currentPot;
        private Pot _charityPot;

        public OfflineCacheData Data
        {
            get
            {
                return _offlineData;
            }
        }

        private OfflineCache()
        {
            _offlineData = new OfflineCacheData();

            _currentPot = default(Pot);
            _charityPot = default(Pot);

            TextAsset txt = Resources.Load<TextAsset>("TALNETRO/Data/level");

            OfflineLevelData[] originalLevels = JsonConvert.DeserializeObject<OfflineLevelData[]>(txt.text);
            _offlineLevelData = new LevelInfo[originalLevels.Length];
            for (int i = 0; i < originalLevels.Length; i++)
            {
                LevelInfo newLevel = new LevelInfo();
                newLevel.Number = Encryption.Encrypt(SALT, VECTOR, originalLevels[i].level);
                newLevel.StartXp = Encryption.Encrypt(SALT, VECTOR, originalLevels[i].min);
                newLevel.EndXp = Encryption.Encrypt(SALT, VECTOR, originalLevels[i].max);
                _offlineLevelData[i] = newLevel;
            }
        }
			
		/// <summary>
		/// Advances at most one level per call and returns true when it does, so a caller must call
		/// again to catch up several levels. Example: for Lv 5 with row 4 covering 100 to 200 XP,
		/// 250 lifetime points give (250-100)/100 = 1.5. Since that is at least 1, row 5's level
		/// and XP range are copied in. Levels above 6001 are clamped, and level 0 uses row 0. When
		/// a row's end XP is not above its start XP, nothing changes.
		/// </summary>
		public bool UpdateOfflineLevelData()
		{
			long levelId = Encryption.DecryptLong (SALT, VECTOR, _offlineData.Lv);
			if (levelId - 1 > Constants.MAX_LOCAL_LEVEL) levelId = Constants.MAX_LOCAL_LEVEL + 1; //max level

			LevelInfo currentLevel = levelId == 0 ? _offlineLevelData[levelId] : _offlineLevelData[levelId - 1];
			
			long startXp = Encryption.DecryptLong (SALT, VECTOR, currentLevel.StartXp);
			long endXp = Encryption.DecryptLong (SALT, VECTOR, currentLevel.EndXp);
			
			float xpDiff = endXp - startXp;
			if (xpDiff > 0)
			{
				long xp = Encryption.DecryptLong (SALT, VECTOR, _offlineData.LifeTimePoints);
				float xpPercent = (xp - startXp) / xpDiff;
				
				if (xpPercent >= 1)
				{
					//next level
					LevelInfo nextLevelInfo = _offlineLevelData[levelId];
					_offlineData.Lv = nextLevelInfo.Number;
					_offlineData.StartXp = nextLevelInfo.StartXp;
					_offlineData.EndXp = nextLevelInfo.EndXp;

					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// If AllPots is null, the previous pots are kept. With duplicate types, the last match
        /// wins. Pot types are compared with POT_TYPE as int.
        /// </summary>
        private void InitPots()
        {
            //set current and charity pot
			if(_offlineData.PotManager.AllPots != null)
            for (int i = 0; i < _offlineData.PotManager.AllPots.Length; i++)
            {
                switch (_offlineData.PotManager.AllPots[i].Type)
                {
                    case (int)POT_TYPE.POT_CURRENT:
                        _currentPot = _offlineData.PotManager.AllPots[i];
                        break;
                    case (int)POT_TYPE.POT_CHARITY:
                        _charityPot = _offlineData.PotManager.AllPots[i];
                        break;
                }
            }
        }
		
		/// <summary>
		/// Resets to empty data and replaces the shared Pots.Instance list with two default pots,
		/// so other users of Pots see the reset too.
		/// </summary>
		public void ClearData(string key)
		{
			PlayerPrefs.DeleteKey(key);
			
            _offlineData = new OfflineCacheData();
            _currentPot = default(Pot);
            _charityPot = default(Pot);

            Pots.Instance.AllPots = new Pot[]{ _currentPot, _charityPot };
            _offlineData.PotManager = Pots.Instance;
		}

        public void Load(string key)
        {
            // A null result means there is nothing loadable under the key. The current data is
            // then kept and handed the existing pots.
            OfflineCacheData data = Encryption.LoadSerializeObject<OfflineCacheData>(key);
            if (data != null)
            {
				// A cache written for another user is deleted rather than loaded.
				if (data.UserId != NetworkCommunication.Instance.userId)
				{
					ClearData(key);
				}
				else
				{
					_offlineData = data;
					          
					InitPots();
				}
            }
            else
            {
                Pots.Instance.AllPots = new Pot[]{ _currentPot, _charityPot };
                _offlineData.PotManager = Pots.Instance;
            }
        }

        /// <summary>
        /// All fields are copied first, and the write happens through SaveCountdownOnly, so a full
        /// save also refreshes the countdown.
        /// </summary>
        public void Save(string key)
        {
            _offlineData.Name = PlayerProfile.Name ?? PlayerProfile.Name;
            _offlineData.FName = PlayerProfile.FirstName ?? PlayerProfile.FirstName;
			_offlineData.LName = PlayerProfile.LastName ?? PlayerProfile.LastName;
            _offlineData.PersonalCode = PlayerProfile.userRefInfo.personalRefCode ?? PlayerProfile.userRefInfo.personalRefCode;

            _offlineData.LifeTimePoints = PlayerProfile.LifeTimePoints ?? PlayerProfile.LifeTimePoints;
            _offlineData.DrawPoints = PlayerProfile.DrawPoints ?? PlayerProfile.DrawPoints;

            _offlineData.BankTickets = PlayerProfile.BankTickets ?? PlayerProfile.BankTickets;

            _offlineData.Lv = PlayerProfile.Level.Number ?? PlayerProfile.Level.Number;
            _offlineData.StartXp = PlayerProfile.Level.StartXp ?? PlayerProfile.Level.StartXp;
            _offlineData.EndXp = PlayerProfile.Level.EndXp ?? PlayerProfile.Level.EndXp;

            _offlineData.PotManager = Pots.Instance;

            _offlineData.UserId = NetworkCommunication.Instance.userId ?? NetworkCommunication.Instance.userId;
			_offlineData.FbId = PlayerProfile.FbId ?? PlayerProfile.FbId;
			_offlineData.CharityID = PlayerProfile.CharityID ?? PlayerProfile.CharityID;

            _offlineData.ActiveBooster = BoosterManager.Instance.ActiveBooster;
			
			// Challenges come from PlatformPanelManager or SceneManager, depending on the
			// SINGLE_GAME_PLATFORM constant.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				_offlineData.Challenges = PlatformPanelManager.Instance.Challenges ?? PlatformPanelManager.Instance.Challenges;
			}
			else
			{
				_offlineData.Challenges = SceneManager.Instance.Challenges ?? SceneManager.Instance.Challenges;
			}

            SaveCountdownOnly(key);
        }
		
		/// <summary>
		/// Writes the data exactly as it stands, with nothing refreshed from other managers.
		/// </summary>
		public void SaveSerializeOnly(string key)
		{
			Encryption.SaveSerializeObject<OfflineCacheData>(_offlineData, key);
		}

        public void SaveCountdownOnly(string key)
        {
            _offlineData.IsAnnouncement = Constants.IS_ANNOUNCEMENT;

            // Uses the announcement countdown if it is positive, otherwise the draw countdown if
            // that is positive, otherwise -1. For example, 0 and 3600 give 3600.
            long timeSeconds = Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement > 0 ? Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement :
                Constants.TIME_TO_DRAW.timeLeftInSeconds > 0 ? Constants.TIME_TO_DRAW.timeLeftInSeconds : -1;

            _offlineData.CountDownTime = timeSeconds;

            Encryption.SaveSerializeObject<OfflineCacheData>(_offlineData, key);
        }
		
		public void SaveBoosterOnly(string key)
		{
			_offlineData.ActiveBooster = BoosterManager.Instance.ActiveBooster;
			Encryption.SaveSerializeObject<OfflineCacheData>(_offlineData, key);
		}

        /// <summary>
        /// Pot fields are picked again after the list is replaced, so CurrentPot and ChairtyPot
        /// match what gets saved.
        /// </summary>
        public void UpdatePot(string key)
        {
            _offlineData.PotManager = Pots.Instance;
            InitPots();

            Encryption.SaveSerializeObject<OfflineCacheData>(_offlineData, key);
        }

        public long GetCountDownTime()
        {
            return _offlineData.CountDownTime;
        }

        public Pot CurrentPot
        {
            get
            {
                return _currentPot;
            }
        }

        /// <summary>
        /// This holds default(Pot) until InitPots finds a charity-type pot.
        /// </summary>
        public Pot ChairtyPot
        {
            get
            {
                return _charityPot;
            }
        }

        class Nested
        {
            internal static readonly OfflineCache instance = new OfflineCache();
        }
    }
}
