/*
 * A saved snapshot of the player's state, written and restored through .NET custom serialization.
 * GetObjectData stores each field under a fixed key, and the (SerializationInfo, StreamingContext)
 * constructor reads the same keys back, so the two key lists must stay matched. Points, tickets,
 * level and XP are held only as encrypted strings behind pass-through properties, so callers
 * encrypt and decrypt them themselves. The parameterless constructor builds a blank profile with
 * those counters at an encrypted zero and with the collections and nested objects left null.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace TALNETRO
{
	/// <summary>
	/// Implementing ISerializable means the formatter calls GetObjectData to save and the
	/// two-argument constructor to load, instead of copying fields on its own.
	/// </summary>
	[Serializable]
	public class OfflineCacheData : ISerializable {

		/// <summary>
		/// Encrypted counters, which are never decrypted inside this class.
		/// </summary>
		private string _lifeTimePoints;
		private string _drawPoints;
		private string _bankTickets;
		private string _lv;
		private string _startXp;
		private string _endXp;
		
		public long CountDownTime;
		public string Name;
		public string FName;
		public string LName;
		public string PersonalCode;
		public bool IsAnnouncement;
		public string FbId;
		public string UserId;
		public string CharityID;
		public Booster ActiveBooster;
		public Pots PotManager;

		public Dictionary<string,long> HiScores;
		public Dictionary<string,int> Challenges;
		public Dictionary<string,ScoreEvent> QueueCredits;

		public OfflineCacheData()
		{
			Name = "no name no name";
			FName = "no name";
			LName = "no name";
			PersonalCode = string.Empty;
			CountDownTime = -1;
			// One encrypted zero is shared by all six counters, so a new cache decrypts to 0 for
			// each of them.
			string encryptedZero = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE,0);
			_lifeTimePoints = encryptedZero;
			_drawPoints = encryptedZero;
			_bankTickets = encryptedZero;
			_lv = encryptedZero;
			_startXp = encryptedZero;
			_endXp = encryptedZero;
			// Collections and nested objects start as null, not empty, so code reading a default
			// cache must check for null.
			HiScores = null;
			Challenges = null;
			PotManager = null;
			QueueCredits = null;
			IsAnnouncement = false;
			CharityID = "0";
			FbId = string.Empty;
			UserId = string.Empty;
			ActiveBooster = null;
		}
		/// <summary>
		/// Each GetValue throws SerializationException when its key is absent, so a stream lacking
		/// any of these twenty keys cannot be loaded.
		/// </summary>
		public OfflineCacheData(SerializationInfo info, StreamingContext context)
		{
			_lifeTimePoints = (string)info.GetValue("lifeTimePoints", typeof(string));
			_drawPoints = (string)info.GetValue("drawPoints", typeof(string));
			_bankTickets = (string)info.GetValue("bankTickets", typeof(string));
			_lv = (string)info.GetValue("lv", typeof(string));
			_startXp = (string)info.GetValue("startXp", typeof(string));
			_endXp = (string)info.GetValue("endXp", typeof(string));
			CountDownTime = (long)info.GetValue("countDownTime", typeof(long));
			Name = (string)info.GetValue("name", typeof(string));
			FName = (string)info.GetValue("fName", typeof(string));
			LName = (string)info.GetValue("lName", typeof(string));
			PersonalCode = (string)info.GetValue("personalCode", typeof(string));
			IsAnnouncement = (bool)info.GetValue("isAnnouncement", typeof(bool));
			FbId = (string)info.GetValue("fbId", typeof(string));
			UserId = (string)info.GetValue("userId", typeof(string));
			CharityID = (string)info.GetValue("charityID", typeof(string));
			ActiveBooster = (Booster)info.GetValue("activeBooster", typeof(Booster));
			// Pots has its own deserialization constructor, so this produces a separate Pots
			// object rather than Pots.Instance.
			PotManager = (Pots)info.GetValue("potManager", typeof(Pots));
			HiScores = (Dictionary<string,long>)info.GetValue("hiScores", typeof(Dictionary<string,long>));
			Challenges = (Dictionary<string,int>)info.GetValue("challenges", typeof(Dictionary<string,int>));
			QueueCredits = (Dictionary<string,ScoreEvent>)info.GetValue("queueCredits", typeof(Dictionary<string,ScoreEvent>));
		}


		public string LifeTimePoints { get { return _lifeTimePoints; } set { _lifeTimePoints = value; } }
		public string DrawPoints { get { return _drawPoints; } set { _drawPoints = value; } }
		public string BankTickets { get { return _bankTickets; } set { _bankTickets = value; } }
		public string Lv { get { return _lv; } set { _lv = value; } }
		public string StartXp { get { return _startXp; } set { _startXp = value; } }
		public string EndXp { get { return _endXp; } set { _endXp = value; } }


		/// <summary>
		/// Writes the same twenty keys that the loading constructor reads; renaming or dropping one
		/// here makes saved data unreadable there.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("lifeTimePoints",_lifeTimePoints , typeof(string));
			info.AddValue("drawPoints", _drawPoints, typeof(string));
			info.AddValue("bankTickets", _bankTickets, typeof(string));
			info.AddValue("lv", _lv, typeof(string));
			info.AddValue("startXp", _startXp, typeof(string));
			info.AddValue("endXp", _endXp, typeof(string));
			info.AddValue("countDownTime", CountDownTime, typeof(long));
			info.AddValue("name", Name, typeof(string));
			info.AddValue("fName", FName, typeof(string));
			info.AddValue("lName", LName, typeof(string));
			info.AddValue("personalCode", PersonalCode, typeof(string));
			info.AddValue("isAnnouncement", IsAnnouncement, typeof(bool));
			info.AddValue("fbId", FbId, typeof(string));
			info.AddValue("userId", UserId, typeof(string));
			info.AddValue("charityID", CharityID, typeof(string));
			info.AddValue("activeBooster", ActiveBooster, typeof(Booster));
			info.AddValue("potManager", PotManager, typeof(Pots));
			info.AddValue("hiScores", HiScores, typeof(Dictionary<string,long>));
			info.AddValue("challenges", Challenges, typeof(Dictionary<string,int>));
			info.AddValue("queueCredits", QueueCredits, typeof(Dictionary<string,ScoreEvent>));
		}
	}
}
