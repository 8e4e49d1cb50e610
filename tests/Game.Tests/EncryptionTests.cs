/*
 * Checks that Encryption gets back negative ints, longs, floats and text after encrypting them
 * with the project key and salt. It also checks that a serialized list survives a trip through
 * PlayerPrefs, that an unreadable stored entry is dropped, and that ScoreEvent's serialization
 * constructor reads records holding 4, 9 or 10 members. The tests that touch PlayerPrefs or
 * serialization start from World.Fresh.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TALNETRO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EncryptionTests
	{
		/// <summary>
		/// Every cipher call in these tests uses this same key and salt pair.
		/// </summary>
		const string Key = Constants.ENCRYPTION_PASSWORD_KEY, Salt = Constants.ENCRYPTION_SALT_VALUE;

		[Fact]
		public void NumbersAndTextRoundTripThroughTheCipher()
		{
			Assert.Equal(-42, Encryption.DecryptInt(Key, Salt, Encryption.Encrypt(Key, Salt, -42)));
			Assert.Equal(9876543210L, Encryption.DecryptLong(Key, Salt, Encryption.Encrypt(Key, Salt, 9876543210L)));
			Assert.Equal(1.5f, Encryption.DecryptFloat(Key, Salt, Encryption.Encrypt(Key, Salt, 1.5f)));
			string cipher = Encryption.Encrypt(Key, Salt, "tickets");
			Assert.NotEqual("tickets", cipher);
			Assert.Equal("tickets", Encryption.Decrypt(Key, Salt, cipher));
		}

		[Fact]
		public void SerializedObjectsSurvivePlayerPrefsAndBadDataIsDropped()
		{
			World.Fresh();
			var queue = new List<ScoreEvent> { new ScoreEvent { GameName = "Game", Quantity = "3", Slots = "", GamePlayID = "p1", TimeStamp = "1" } };
			Encryption.SaveSerializeObject(queue, "queue");
			List<ScoreEvent> loaded = Encryption.LoadSerializeObject<List<ScoreEvent>>("queue");
			Assert.Equal("3", Assert.Single(loaded).Quantity);

			// The stored value is not valid base64, so it cannot be read back. The test expects
			// null and the key removed, not an exception.
			PlayerPrefs.SetString("queue", "queue_not-base64");
			Assert.Null(Encryption.LoadSerializeObject<List<ScoreEvent>>("queue"));
			Assert.False(PlayerPrefs.HasKey("queue"));
		}

		/// <summary>
		/// Adds the first members names in the listed order, each valued as its name plus "-v",
		/// except needBooster, which is true. For example, Stored(4) ends at needBooster, and
		/// Stored(9) stops just before timestamp.
		/// </summary>
		static SerializationInfo Stored(int members)
		{
			var info = new SerializationInfo(typeof(ScoreEvent), new FormatterConverter());
			string[] names = { "gameName", "quantity", "slots", "needBooster", "characterID", "gameScore", "gamePlayTime", "gamePlayID", "boosterID", "timestamp" };
			for (int i = 0; i < members; i++)
			{
				if (names[i] == "needBooster") info.AddValue(names[i], true);
				else info.AddValue(names[i], names[i] + "-v");
			}
			return info;
		}

		[Fact]
		public void ScoreEventReadsOldAndNewRecords()
		{
			World.Fresh();
			var legacy = new ScoreEvent(Stored(4), default);
			// A 4-member record carries no play id, score or time, so the constructor is expected
			// to fill in a fixed play id and a non-empty time stamp.
			Assert.Equal("legacy-talnetro-event", legacy.GamePlayID);
			Assert.Null(legacy.GameScore);
			Assert.False(string.IsNullOrEmpty(legacy.TimeStamp));

			var nine = new ScoreEvent(Stored(9), default);
			Assert.Equal("gamePlayID-v", nine.GamePlayID);
			Assert.NotEqual("timestamp-v", nine.TimeStamp);
			Assert.False(string.IsNullOrEmpty(nine.TimeStamp));

			var full = new ScoreEvent(Stored(10), default);
			Assert.Equal("timestamp-v", full.TimeStamp);
			Assert.True(full.HasBooster);

			// Equality ignores score, time and booster id, and equal records hash alike.
			var other = full;
			other.GameScore = "999";
			other.TimeStamp = "later";
			// Equals and GetHashCode take both records as arguments. Changing the play id, unlike
			// changing the score or time, makes the two records unequal.
			Assert.True(full.Equals(full, other));
			Assert.Equal(full.GetHashCode(full), full.GetHashCode(other));
			other.GamePlayID = "another play";
			Assert.False(full.Equals(full, other));
		}
	}
}
