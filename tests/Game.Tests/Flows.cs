using System;
using System.IO;
using GameServerStandIn;
using Start;
using TALNETRO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The program as a user runs it: the server stand-in on a free port, a fresh device (data folder), the start's
	/// first scene, and the device's input lines. Dispose stops the server and clears the world.
	/// </summary>
	public sealed class Flows : IDisposable
	{
		public readonly GameServer Server;
		public readonly Device Device = new Device(TextWriter.Null);

		public Flows()
		{
			Server = new GameServer(0);
			Server.Start();
			World.Fresh();
			Hosts.Map = "*=http://127.0.0.1:" + Server.Port;
			FirstScene.Launch();
		}

		public void Dispose()
		{
			Server.Stop();
			EngineLoop.Reset(true);
		}

		/// <summary>Runs one input line, then frames until the condition holds; fails with the screen if it never does.</summary>
		public void Do(string line, Func<bool> until = null, float seconds = 30f)
		{
			if (line != null)
			{
				Device.Execute(line);
			}
			Assert.True(EngineLoop.RunUntil(until ?? (() => true), seconds), "after '" + line + "':\n" + Device.Screen());
		}

		/// <summary>The panel is open and ready for touches (its buttons are wired once the opening has ended).</summary>
		public static bool Shown(PANEL panel)
		{
			return PanelManager.Instance.type == panel && PanelManager.Instance.currentPanel.isOpen && !PanelManager.Instance.OpeningNewPanel;
		}

		/// <summary>First launch, then the guest login. A device that showed the tutorials before skips the first-time tutorial.</summary>
		public void LoginAsGuest(bool tutorialsSeen = true)
		{
			Do(null, () => Shown(PANEL.LOGIN_CHOICE), 60f);
			if (tutorialsSeen)
			{
				PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
			}
			Do("tap loginGuestButton", () => Shown(PANEL.LOGIN_GUEST));
			Do("tap loginButton", () => Shown(tutorialsSeen ? PANEL.GAME_SELECTION : PANEL.FIRST_TUTORIAL) && ForegroundManager.Instance.stripPanel.isReady, 60f);
		}
	}
}
