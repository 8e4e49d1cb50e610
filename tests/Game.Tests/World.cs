using System;
using System.IO;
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
		}
	}
}
