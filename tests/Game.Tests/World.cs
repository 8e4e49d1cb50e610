using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TALNETRO;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>A fresh engine world with its own data folder (PlayerPrefs, persistent data).</summary>
	public static class World
	{
		public static void Fresh()
		{
			EngineSettings.DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(EngineSettings.DataDir);
			EngineLoop.Reset();
			// A new app process: the score manager, a plain singleton that outlives the world, starts as its constructor leaves
			// it on a fresh device (no queued or offline credits, no submission waiting for the pot, no counts).
			OfflineCache.Instance.ClearData("bigtime-offline");
			ScoreManager.Instance.ResetQueueCredit();
			Set("_eventOffline", new Dictionary<string, ScoreEvent>());
			Set("_callback", null);
			string zero = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
			Set("_countTimes", zero);
			Set("_countTickets", zero);
			// Nor a draw showing, which a test that failed during one leaves behind.
			Constants.IS_DRAWING = Constants.IS_ANNOUNCEMENT = false;
		}

		private static void Set(string field, object value)
		{
			typeof(ScoreManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ScoreManager.Instance, value);
		}
	}
}
