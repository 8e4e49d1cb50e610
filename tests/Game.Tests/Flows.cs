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

		/// <summary>
		/// potSeconds: the server's time from one draw to the next; levelTickets: the lifetime tickets of a level;
		/// pushAnswered: the device answered the push question before, so the lobby does not ask it.
		/// </summary>
		public Flows(int potSeconds = GameServer.DefaultPotSeconds, long levelTickets = ServerState.DefaultLevelTickets, bool pushAnswered = true)
		{
			Server = new GameServer(0, potSeconds, levelTickets);
			Server.Start();
			World.Fresh();
			PlayerPrefs.SetInt("BigTimePushPermissionAsked", pushAnswered ? 1 : 0);
			Hosts.Map = "*=http://127.0.0.1:" + Server.Port;
			FirstScene.Launch();
		}

		public void Dispose()
		{
			Server.Stop();
			Device.Execute("network on");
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

		/// <summary>The server's record of the signed-in user.</summary>
		public Player Me
		{
			get { return Server.State.Players[NetworkID.UserID]; }
		}

		/// <summary>The panel is open and ready for touches (its buttons are wired once the opening has ended).</summary>
		public static bool Shown(PANEL panel)
		{
			return PanelManager.Instance.type == panel && PanelManager.Instance.currentPanel.isOpen && !PanelManager.Instance.OpeningNewPanel;
		}

		/// <summary>A finger taps the screen at (x, y): press, a frame, release, a frame.</summary>
		public void Tap(float x, float y)
		{
			Device.Execute("press " + x + " " + y);
			EngineLoop.Step();
			Device.Execute("release");
			EngineLoop.Step();
		}

		/// <summary>
		/// The lobby asks for the day's bonus at once and shows the daily machine: taps its top, then pod N, then anywhere
		/// for the prize, and waits for the lobby.
		/// </summary>
		public void TakeDailyBonus(int pod = 1)
		{
			Do(null, () => UnityEngine.Object.FindObjectOfType<dailyBonusControl>() != null);
			Tap(540, 1293);
			EngineLoop.Run(2f);
			Tap(125 + 166 * (pod - 1), 627);
			EngineLoop.Run(3f);
			Tap(540, 960);
			Do(null, () => Shown(PANEL.GAME_SELECTION));
		}

		/// <summary>Plays the running mini-game as a user does, dragging the tower round and round, until the run ends on the game over panel.</summary>
		public void PlayUntilGameOver()
		{
			for (int i = 0; !Shown(PANEL.GAMEOVER); i++)
			{
				Assert.True(i < 1000, Device.Screen());
				Device.Execute("press 100 960");
				Device.Execute("move 230 960");
				Device.Execute("release");
				EngineLoop.Run(0.5f);
			}
		}

		/// <summary>An email account (password "secret", terms accepted) that another device made on the server.</summary>
		public Player EmailAccount(string email = "ann@example.com")
		{
			Player player = Server.State.AddPlayer("Player");
			player.Email = email;
			player.PassHash = MD5Core.GetHashString("secret");
			player.PolicyAccepted = true;
			return player;
		}

		/// <summary>
		/// An email account that another device made (terms accepted, holding the tickets given) logs in from the
		/// email-login panel, up to the lobby. Call it before any frame runs.
		/// On a later install the account the server holds logs in as it is.
		/// </summary>
		public Player LoginByEmail(long tickets = 0)
		{
			Player player = Server.State.Find(p => p.Email == "ann@example.com");
			if (player == null)
			{
				player = EmailAccount();
				player.Credit = tickets;
			}
			Do(null, () => Shown(PANEL.LOGIN_CHOICE), 60f);
			PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
			Do("tap loginEmailButton", () => Shown(PANEL.LOGIN_EMAIL));
			Do("type email " + player.Email);
			Do("type password secret");
			Do("tap loginButton", () => Shown(PANEL.GAME_SELECTION) && ForegroundManager.Instance.stripPanel.isReady, 60f);
			return player;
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
