/*
 * Holds one played-score record and controls how it is written to and read back through .NET
 * serialization, so records stored with fewer keys still load. The deserializing constructor picks
 * its path by the stored member count. Four entries get placeholder detail fields, nine entries
 * get a fresh time stamp, and ten entries restore every field. Equality compares game, quantity,
 * slots, booster flag and play ID. The hash mixes only game name and quantity, so equal records
 * always hash alike.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace TALNETRO
{
	[Serializable]
	public struct ScoreEvent : ISerializable, IEqualityComparer<ScoreEvent>
	{
		public string GameName;
		public string Quantity;
		public string Slots;
		public bool HasBooster;
		public string CharacterID;
		public string GameScore;
		public string GamePlayTime;
		public string GamePlayID;
		public string BoosterID;
		public string TimeStamp;

        #region Serialization
		/// <summary>
		/// The formatter calls this on read. Each key must match one written by GetObjectData,
		/// because GetValue throws when a named entry is missing.
		/// </summary>
		public ScoreEvent(SerializationInfo info, StreamingContext context)
		{
			GameName = (string)info.GetValue("gameName", typeof(string));
			Quantity = (string)info.GetValue("quantity", typeof(string));
			Slots = (string)info.GetValue("slots", typeof(string));
			HasBooster = (bool)info.GetValue("needBooster", typeof(bool));

            PlatformDebugConsole.Print(info.MemberCount.ToString());

            // MemberCount is the number of stored entries. GetObjectData always writes ten, so a
            // record saved through it always takes this branch.
            if (info.MemberCount > 4)
            {
                CharacterID = (string)info.GetValue("characterID", typeof(string));
                GameScore = (string)info.GetValue("gameScore", typeof(string));
                GamePlayTime = (string)info.GetValue("gamePlayTime", typeof(string));
                GamePlayID = (string)info.GetValue("gamePlayID", typeof(string));
                BoosterID = (string)info.GetValue("boosterID", typeof(string));

                // A nine-entry record has no "timestamp" key, so it gets the current time stamp
                // from GamePlayTracker instead of a failed lookup.
                if (info.MemberCount > 9)
                {
                    TimeStamp = (string)info.GetValue("timestamp", typeof(string));
                }
                else
                {
                    TimeStamp = GamePlayTracker.Instance.GenerateCurrentTimeStamp();
                }
            }
            else
            {
                // A four-entry record has no detail keys, so the detail fields are null and the
                // play ID is a fixed value that Equals compares like any other ID.
                CharacterID = null;
                GameScore = null;
                GamePlayTime = null;
                GamePlayID = "legacy-talnetro-event";
                BoosterID = null;
                TimeStamp = GamePlayTracker.Instance.GenerateCurrentTimeStamp();
            }
		}

		/// <summary>
		/// Score, character, play time, booster ID and time stamp are ignored here, so two plays
		/// that differ only in those fields compare equal.
		/// </summary>
		public bool Equals(ScoreEvent s1, ScoreEvent s2)
		{
			if (s1.GameName == s2.GameName && s1.Quantity == s2.Quantity && s1.Slots == s2.Slots && s1.HasBooster == s2.HasBooster
				&& s1.GamePlayID == s2.GamePlayID)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Hashes a subset of the fields that Equals compares, so records that Equals matches
		/// always share a hash.
		/// </summary>
		public int GetHashCode(ScoreEvent s)
		{
			return (s.GameName.GetHashCode() ^ s.Quantity.GetHashCode()).GetHashCode();
		}

		/// <summary>
		/// Writes all ten keys every time, so a record saved here is always read back through the
		/// full branch of the constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("gameName", GameName, typeof(string));
			info.AddValue("quantity", Quantity, typeof(string));
			info.AddValue("slots", Slots, typeof(string));
			info.AddValue("needBooster", HasBooster, typeof(bool));
			info.AddValue("characterID", CharacterID, typeof(string));
			info.AddValue("gameScore", GameScore, typeof(string));
			info.AddValue("gamePlayTime", GamePlayTime, typeof(string));
			info.AddValue("gamePlayID", GamePlayID, typeof(string));
			info.AddValue("boosterID", BoosterID, typeof(string));
			info.AddValue("timestamp", TimeStamp, typeof(string));
		}
        #endregion
	}
}
