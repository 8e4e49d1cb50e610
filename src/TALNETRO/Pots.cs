/*
 * Pot records, plus a singleton Pots that keeps the pot list and picks out the current and charity
 * pots by type. Both use custom serialization, so the keys in GetObjectData must match those in
 * each deserialization constructor. Setting AllPots or AvgTicket asks OfflineCache.Instance to
 * store pot data under "bigtime-offline", but only once the other value is present: a non-null
 * list or an average above -1.
 */
using System;
using System.Runtime.Serialization;

namespace TALNETRO
{
	[Serializable]
	public struct Pot : ISerializable
	{
		public int Type;
		public string PotId;
		public long StartSize;
		public long EndSize;
		public DateTime EndTime;
		public DateTime StartTime;

		public Pot(SerializationInfo info, StreamingContext context)
		{
			Type = (int)info.GetValue("type", typeof(int));
			PotId = (string)info.GetValue("potId", typeof(string));
			StartSize = (long)info.GetValue("startSize", typeof(long));
			EndSize = (long)info.GetValue("endSize", typeof(long));
			EndTime = (DateTime)info.GetValue("endTime", typeof(DateTime));
			StartTime = (DateTime)info.GetValue("startTime", typeof(DateTime));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("type", Type, typeof(int));
			info.AddValue("potId", PotId, typeof(string));
			info.AddValue("startSize", StartSize, typeof(long));
			info.AddValue("endSize", EndSize, typeof(long));
			info.AddValue("endTime", EndTime, typeof(DateTime));
			info.AddValue("startTime", StartTime, typeof(DateTime));
		}
	}

	[Serializable]
	public class Pots : ISerializable
	{
		public bool AllowDraws; 
		private Pot _charityPot;
		private Pot _currentPot;
		private long _avgAmtInCurrent;
		private Pot[] _allPots;

		/// <summary>
		/// Private, so the only instance made outside deserialization is the one held by Nested; an
		/// average of -1 means not yet known.
		/// </summary>
		private Pots()
		{
			AllowDraws = false;
			_charityPot = new Pot();
			_currentPot = new Pot();
			_avgAmtInCurrent = -1;
			_allPots = null;
		}

		public Pots(SerializationInfo info, StreamingContext context)
		{
			AllowDraws = (bool)info.GetValue("allowDraws", typeof(bool));
			_charityPot = (Pot)info.GetValue("charityPot", typeof(Pot));
			_currentPot = (Pot)info.GetValue("currentPot", typeof(Pot));
			_avgAmtInCurrent = (long)info.GetValue("avgAmtInCurrent", typeof(long));
			_allPots = (Pot[])info.GetValue("allPots", typeof(Pot[]));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("allowDraws", AllowDraws, typeof(bool));
			info.AddValue("charityPot", _charityPot, typeof(Pot));
			info.AddValue("currentPot", _currentPot, typeof(Pot));
			info.AddValue("avgAmtInCurrent", _avgAmtInCurrent, typeof(long));
			info.AddValue("allPots", _allPots, typeof(Pot[]));
		}

		/// <summary>
		/// Holds the shared instance, which the type initializer creates once.
		/// </summary>
		private class Nested
		{
			internal static readonly Pots instance = new Pots ();
		}
		public static Pots Instance
		{
			get{ return Nested.instance; }
		}

		public long AvgTicket
		{
			get { return _avgAmtInCurrent; }
			set 
			{ 
				_avgAmtInCurrent = value;
				if (_allPots != null) 
				{
					OfflineCache.Instance.UpdatePot ("bigtime-offline");
				}
			}
		}

		/// <summary>
		/// Pot is a struct, so callers get a copy, and changing it does not alter the stored pot.
		/// </summary>
		public Pot CurrentPot
		{
			get{return _currentPot;}
		}

		public Pot CharityPot
		{
			get{return _charityPot;}
		}

		public Pot[] AllPots
		{
			get{ return _allPots; }
			set
			{
				_allPots = value;
				if (_allPots != null) {
					// Pots of other types stay only in the list. If two pots share a type, the
					// later one wins, and a type missing from the new list keeps its previous pot.
					for (int i = 0; i < _allPots.Length; i++) {
						switch (_allPots [i].Type) {
						case (int)POT_TYPE.POT_CURRENT:
							_currentPot = _allPots [i];
							break;
						case (int)POT_TYPE.POT_CHARITY:
							_charityPot = _allPots [i];
							break;
						default:
							break;
						}
					}
				}

				if (_avgAmtInCurrent > -1) 
				{
					OfflineCache.Instance.UpdatePot ("bigtime-offline");
				}
			}
		}
	}
}
