/*
 * Static, process-wide store of the current player's profile: names, encrypted point and level
 * counters, character bonuses, contact details and a daily reset countdown. Setting
 * currentCharacter is the main entry point. On first use it loads the character JSON from
 * Resources, then finds the chosen character, decrypts its score and ticket bonuses into cached
 * fields, and copies the encrypted strings into PlayerPrefs so BonusScores and BonusTickets can
 * recover them later. Email, Birthday and Gender go through PlayerPrefs, ResetParams puts many
 * session fields back to defaults, and Level raises OnLvUpdate only when one of its encrypted
 * strings changes.
 */
using System;
using UnityEngine;
using System.Globalization;

namespace TALNETRO
{
	public static class PlayerProfile
	{
		public static LanlaTix.UserRefInfo userRefInfo;
		public static LanlaTix.UserDailyInfo userDailyInfo;
		public static string notificationString = string.Empty;

		private static CHARACTER _currentCharacter;
		private static bool _isSetLV;
		/// <summary>
		/// Parsed character array, filled lazily by the currentCharacter setter or replaced through
		/// characterData.
		/// </summary>
		private static CharacterData[] _characterData;
		/// <summary>
		/// Decrypted bonuses for the selected character; 0 means not yet known, and the getters
		/// then fall back to PlayerPrefs.
		/// </summary>
		private static float _bonusScore;
		private static float _bonusTicket;

		public static CHARACTER currentCharacter 
		{
			get { return _currentCharacter; }
			set 
			{ 
				_currentCharacter = value;
				if(_characterData == null)
				{
					TextAsset configContent = (TextAsset)Resources.Load("TALNETRO/Data/character", typeof(TextAsset));
					_characterData = Newtonsoft.Json.JsonConvert.DeserializeObject<CharacterData[]>(configContent.text);	
				}

				for (int i = 0; i < _characterData.Length; i++) 
				{
					// Each JSON name must match a CHARACTER member exactly, because this
					// Enum.Parse overload is case-sensitive and throws ArgumentException on an
					// unknown name.
					CHARACTER c = (CHARACTER)Enum.Parse(typeof(CHARACTER), _characterData [i].name);
					if (_currentCharacter == c) 
					{
						// A missing or empty value deletes the saved key and zeroes the cache, so
						// BonusScores then finds nothing in PlayerPrefs and returns 1.
						if (!string.IsNullOrEmpty(_characterData [i].ticketsScore)) 
						{
							PlayerPrefs.SetString ("BigTimePlayerBonusScores", _characterData [i].ticketsScore);
							_bonusScore = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", _characterData [i].ticketsScore);
						}
						else
						{
							PlayerPrefs.DeleteKey ("BigTimePlayerBonusScores");
							_bonusScore = 0f;
						}
						if (!string.IsNullOrEmpty (_characterData [i].ticketsIngame)) 
						{
							PlayerPrefs.SetString ("BigTimePlayerBonusTickets", _characterData [i].ticketsIngame);
							_bonusTicket = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", _characterData [i].ticketsIngame);
						}
						else
						{
							PlayerPrefs.DeleteKey ("BigTimePlayerBonusTickets");
							_bonusTicket = 0f;
						}
						// Only the first entry matching the character is used; later duplicates
						// are ignored.
						break;
					}
				}

				// Unlock levels are copied into Constants, still encrypted, only on the first
				// character set of the process, because nothing clears _isSetLV, not even
				// ResetParams.
				if (!_isSetLV) 
				{
					_isSetLV = true;
					for (int i = 0; i < _characterData.Length; i++) {
						CHARACTER c = (CHARACTER)Enum.Parse(typeof(CHARACTER), _characterData [i].name);
						// Characters without a case here leave Constants unchanged.
						switch (c) 
						{
						case CHARACTER.Flora:
							Constants.UnlockLVFlora = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Boady:
							Constants.UnlockLVBoady = _characterData [i].unlockedLV;
							break;
						case CHARACTER.George:
							Constants.UnlockLVGeorge = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Ayce:
							Constants.UnlockLVAyce = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Luna:
							Constants.UnlockLVLuna = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Pops:
							Constants.UnlockLVPops = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Celeste:
							Constants.UnlockLVCeleste = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Phil:
							Constants.UnlockLVPhil = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Nolyc:
							Constants.UnlockLVNolyc = _characterData [i].unlockedLV;
							break;
						case CHARACTER.Doge:
							Constants.UnlockLVDoge = _characterData [i].unlockedLV;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Assigning this array skips the Resources load in currentCharacter, but it does not
		/// recompute the bonuses or the unlock levels already copied.
		/// </summary>
		public static CharacterData[] characterData
		{
			get
			{
				return _characterData;
			}
			set
			{
				_characterData = value;
			}
		}

		public static float BonusScores
		{
			get
			{
				// A non-positive cache counts as unset, so the value saved by currentCharacter is
				// decrypted from PlayerPrefs; with nothing saved, 1 is returned.
				if(_bonusScore > 0f)
				{
					return _bonusScore;
				}
				string cryptoStr = PlayerPrefs.GetString("BigTimePlayerBonusScores",string.Empty);
				if (!string.IsNullOrEmpty (cryptoStr)) {
					_bonusScore = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", cryptoStr);
					return _bonusScore;
				}
				return 1f;
			}
		}

		public static float BonusTickets // ticket bonus for game play
		{
			get
			{
				if(_bonusTicket > 0f)
				{
					return _bonusTicket;
				}
				// Follows the same fallback order as BonusScores, using the ticket key instead.
				string cryptoStr = PlayerPrefs.GetString("BigTimePlayerBonusTickets",string.Empty);
				if (!string.IsNullOrEmpty (cryptoStr)) {
					_bonusTicket = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER","SECRET_KEY_PLACEHOLDER",cryptoStr);
					return _bonusTicket;
				}
				return 1f;
			}
		}

		/// <summary>
		/// Subscribers receive the level number already decrypted.
		/// </summary>
		public delegate void OnLevelUpdate(long level);

		public static event OnLevelUpdate OnLvUpdate;
		private static bool _isDrawViewed = true;
		private static bool _isDailyViewed = true;

		/// <summary>
		/// Counters and the level parts become an encrypted zero, the view flags become true, and
		/// the charity is set to "-1". The reset target becomes 20:00:00 UTC today with a -1000
		/// second countdown. First and last name, birthday, bonuses and character data are left as
		/// they are.
		/// </summary>
		public static void ResetParams() {
			_name = null;
			string encryptedZero = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE,0);
			_lifeTimePoints = encryptedZero;
			_drawPoints = encryptedZero;
			_bankTickets = encryptedZero;
			// Assigns the field directly, bypassing the Level setter, so OnLvUpdate is not raised
			// here.
			_level = new LevelInfo();
			_level.Number = encryptedZero;
			_level.StartXp = encryptedZero;
			_level.EndXp = encryptedZero;
			_levelName = null;
			_lastDrawCredit = encryptedZero;
			_isDrawViewed = true;
			_isDailyViewed = true;
			_email = string.Empty;

			_charityID = "-1";
			_isTutorialViewed = true;
			DateTime utcTime = DateTime.UtcNow;
			_timeToReset = new DateTime (utcTime.Year, utcTime.Month, utcTime.Day, 20, 0, 0);
			_dailyResetTime = TimeSpan.FromSeconds (-1000);
			_fbId = string.Empty;
		}


		public static void CheckForLevelUp(long newLevel) 
		{
			if (_level.Number != null)
			{
				long lvNumber = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _level.Number);

				if (newLevel > lvNumber && lvNumber > 0)
				{
					// trigger for level up
				}
			}
		}

		/// <summary>
		/// Fraction of the current level's XP span reached by lifetime points. For example, StartXp
		/// 100, EndXp 300 and 250 points give (250-100)/200 = 0.75. A span of 0 or less, as after
		/// ResetParams, returns 0, and values outside the span are not clamped.
		/// </summary>
		public static float GetXpPercent()
		{
			float xpPercent = 0.0f;
			long powerLevelMax = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _level.EndXp);
			long powerLevelMin = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _level.StartXp);
			// Holding the span as a float makes the division below fractional rather than integer.
			float powerLevelRange = powerLevelMax-powerLevelMin;
			if (powerLevelRange > 0f) {
				long powerLevel = Encryption.DecryptLong (Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _lifeTimePoints);
				xpPercent = (powerLevel - powerLevelMin) / powerLevelRange;
			}
			return xpPercent;
		}

		public static bool IsDrawViewed 
		{
			get { return _isDrawViewed; }
			set { if (_isDrawViewed != value) {_isDrawViewed = value; } }
		}

		private static string _lastDrawCredit;
		public static string LastDrawCredit 
		{
			get { return _lastDrawCredit; }
			set { if(_lastDrawCredit != value) {_lastDrawCredit = value; } }
		}

		private static string _name;
		public static string Name 
		{
			get { return _name; }
			set { if(_name != value) {_name = value; } }
		}

		private static string _fName;
		public static string FirstName 
		{
			get { return _fName; }
			set 
			{ 
				if (_fName != value) 
				{
					_fName = value; 
				} 
			}
		}

		private static string _lName;
		public static string LastName 
		{
			get { return _lName; }
			set 
			{ 
				if (_lName != value) 
				{
					_lName = value; 
				} 
			}
		}


		private static string _lifeTimePoints;
		public static string LifeTimePoints { get { return _lifeTimePoints; } set { _lifeTimePoints = value;} }
		private static string _drawPoints;
		public static string DrawPoints { get { return _drawPoints; } set { _drawPoints = value;} }

		private static string _bankTickets;
		public static string BankTickets { get { return _bankTickets; } set { _bankTickets = value;} }

		private static LevelInfo _level;
		/// <summary>
		/// Gets or sets the level.
		/// </summary>
		/// <value>The level.</value>
		public static LevelInfo Level { get { return _level; } set { 
				// Compares the encrypted strings rather than the decrypted numbers, and notifies
				// only when at least one of the three differs.
				if (
					(_level.EndXp != value.EndXp) ||
					(_level.StartXp != value.StartXp) ||
					(_level.Number != value.Number)) { 
					_level = value;
					if (OnLvUpdate != null) {
						long lvl = Encryption.DecryptLong (Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _level.Number);
						OnLvUpdate.Invoke (lvl);
					}
				} 
			} }

		private static string _levelName;
		public static string LevelName 
		{
			get { return _levelName; }
			set { if(_levelName != value) {_levelName = value; } }
		}


		private static string _fbId;
		public static string FbId { get { return _fbId; } set { _fbId = value; } }


		private static string _email;
		public static string Email 
		{ 
			get 
			{ 
				// Tries the tracking key first and then "BigTimeEmail", and caches the first
				// non-empty result.
				if(string.IsNullOrEmpty(_email))
				{
					_email = PlayerPrefs.GetString ("BigTimeEmailTracking", string.Empty);
				}
				if(string.IsNullOrEmpty(_email))
				{
					_email = PlayerPrefs.GetString ("BigTimeEmail", string.Empty);
				}
				return _email; 
			} 
			set 
			{
				// Only addresses that pass Panel.ValidateEmail are kept and saved. An invalid one
				// empties _email but leaves the saved key, so the next read loads the saved
				// address again.
				if (Panel.ValidateEmail (value)) {
					_email = value;
					PlayerPrefs.SetString ("BigTimeEmailTracking", _email);
				} else {
					_email = string.Empty;
				}
			}
		}

		private static string _birthday;
		public static string Birthday 
		{
			get 
			{ 
				if (string.IsNullOrEmpty (_birthday)) {
					_birthday = PlayerPrefs.GetString ("BigTimeBirthdayTracking", string.Empty);
				}
				return _birthday; 
			} 
			set 
			{
				_birthday = value;
				PlayerPrefs.SetString ("BigTimeBirthdayTracking", _birthday);
			}
		}

		private static bool _gender;
		public static bool Gender 
		{
			get 
			{ 
				// Always read back from PlayerPrefs, where true is stored as 1, so the field only
				// holds the last value read.
				_gender = PlayerPrefs.GetInt ("BigTimeGenderTracking", 0) == 0 ? false : true;
				return _gender; 
			} 
			set 
			{
				_gender = value;
				PlayerPrefs.SetInt ("BigTimeGenderTracking", _gender == true ? 1 : 0);
			}
		}

		public static bool IsCharity
		{
			get
			{
				// Only "0" gives false; "-1", set by ResetParams, and any other ID give true.
				if(_charityID == "-1")
				{
					return true;
				}
				return _charityID == "0" ? false : true;
			}
		}
		private static string _charityID = "0";
		public static string CharityID 
		{
			get { return _charityID; }
			set { _charityID = value; }
		}

		public static bool IsDailyViewed
		{
			get{ return _isDailyViewed; }
			set{ _isDailyViewed = value; }
		}

		public static bool IsTutorialViewed
		{
			get{ return _isTutorialViewed; }
			set{ _isTutorialViewed = value; }
		}
		private static bool _isTutorialViewed = true;

		public static bool refUsed = true;

		/// <summary>
		/// Takes either a UTC time of day as "HH:mm:ss" or a count of seconds. At 18:30:00 UTC,
		/// "20:00:00" gives 1h30m. At 21:00:00 the difference is -1h, so one day minus 1h gives
		/// 23h.
		/// </summary>
		public static string DailyResetTime {
			set {
				DateTime parsedResetTime;
				if (DateTime.TryParseExact (value, "HH:mm:ss", CultureInfo.InvariantCulture, 
					DateTimeStyles.None, out parsedResetTime)) {
					DateTime utcTime = DateTime.UtcNow;
					_timeToReset = new DateTime (utcTime.Year, utcTime.Month, utcTime.Day, parsedResetTime.Hour, parsedResetTime.Minute, parsedResetTime.Second);
					_dailyResetTime = _timeToReset - utcTime;
					if (_dailyResetTime.TotalSeconds < 0) {
						_dailyResetTime = TimeSpan.FromDays (1) - (utcTime - _timeToReset);
					}
				} else {
					_dailyResetTime = TimeSpan.FromSeconds (Convert.ToDouble (value));
				}
			}
		}

		/// <summary>
		/// Holds the span computed when it was set; reading it does not count down.
		/// </summary>
		public static TimeSpan DailyTime
		{
			get { return _dailyResetTime; }
			set { _dailyResetTime = value; }
		}

		private static DateTime _timeToReset;
		private static TimeSpan _dailyResetTime;

		public static string profileImage = string.Empty;
	}
}
