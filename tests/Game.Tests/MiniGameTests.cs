// The mini-game: picked from the lobby, played in the tower scene the start builds, and its end on the platform.
using System;
using GameServerStandIn;
using SmartLocalization;
using TALNETRO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class MiniGameTests
	{
		const string Game = "GameDaringDescent";
		/// <summary>A floor's turn that puts its opening, one of its pieces or its deadly piece under the ball.</summary>
		const float Gap = 165f, Piece = 0f, Enemy = 210f;

		/// <summary>
		/// From the lobby, the mini-game's play button (wired in the Inspector) starts a run. A returning guest has taken the day's
		/// bonus and allowed the media file; a new guest taps the how-to-play note away on the first-time lobby. An email user logs in
		/// from the email-login panel instead.
		/// </summary>
		static DDGameManager Play(Flows f, bool returning = false, bool tutorialSeen = true, bool email = false)
		{
			if (email)
			{
				f.LoginByEmail();
			}
			else
			{
				f.LoginAsGuest(returning);
			}
			if (returning)
			{
				f.TakeDailyBonus();
			}
			f.Do(null, () => ForegroundManager.Instance.isPopupShow);
			if (returning)
			{
				f.Do("tap button1", () => !ForegroundManager.Instance.isPopupShow);
			}
			else
			{
				f.Tap(540, 960);
			}
			PlayerPrefs.SetInt("BigTimeInGameTutorial" + Game, tutorialSeen ? 1 : 0);
			DDGameManager game = Object.FindObjectOfType<DDGameManager>();
			f.Do("tap PlayGameButton", () => game.GameState == DDGameManager.GameStates.Playing && !game.Paused);
			return game;
		}

		/// <summary>
		/// Turns each floor of the tower, by its place from the top (1 the first), as a level would lay it out; the last floor stays.
		/// False, to run before each frame of a wait.
		/// </summary>
		static bool Lay(DDGameManager game, Func<int, float> turn)
		{
			foreach (Cheese_Behavior floor in game.cheeseSpawner.activePool)
			{
				if (floor != game.cheeseSpawner.lastFloor && !floor.DidExplode)
				{
					floor.transform.localEulerAngles = new Vector3(0f, turn(1 + Mathf.RoundToInt(-floor.transform.position.y / 3.45f)), 0f);
				}
			}
			return false;
		}

		/// <summary>The ball streaks through six floors, smashes the seventh and falls on the deadly piece of the eighth, the first enemy floor.</summary>
		static void Crash(Flows f, DDGameManager game)
		{
			f.Do(null, () => Lay(game, n => n < 7 ? Gap : n == 7 ? Piece : Enemy) || Flows.Shown(PANEL.GAMEOVER), 60f);
		}

		/// <summary>The game over panel once it has counted the run's tickets and shows its buttons.</summary>
		static Gameover Results(Flows f)
		{
			Gameover gameover = (Gameover)PanelManager.Instance.currentPanel;
			f.Do(null, () => gameover.homeButton.gameObject.activeInHierarchy);
			return gameover;
		}

		[Fact]
		public void PlayButtonStartsTheRunAndTheBallBouncesOnTheFirstFloor()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f);
				Assert.Equal(SCENE.GAME, PlatformPanelManager.Instance.currentScene);
				Assert.Equal(PANEL.NONE, PanelManager.Instance.type);

				Rigidbody ball = game.playerController.GetComponent<Rigidbody>();
				float floor = game.cheeseSpawner.CurrentFloor.transform.position.y;
				f.Do(null, () => ball.velocity.y < 0f);
				f.Do(null, () => ball.velocity.y > 0f);
				Assert.InRange(ball.transform.position.y, floor, floor + 0.5f);
				f.Do(null, () => ball.velocity.y <= 0f);
				Assert.True(ball.transform.position.y > floor + 4f);
				Assert.Equal(1, game.playerController.CurrentFloor);
				Assert.Equal(0, game.Score.GetDecryptedInt);
			}
		}

		[Fact]
		public void StreakOfThreeSmashesTheFloorItLandsOnAndScores()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f);
				f.Do(null, () => Lay(game, n => n < 4 ? Gap : Piece) || game.cheeseSpawner.activePool.Exists(c => c.DidExplode && c.transform.position.y < -10f));
				Assert.Equal(4, game.playerController.CurrentFloor);
				// Each floor passed scores the streak times the level: 1 + 2 + 3.
				Assert.Equal(6, game.Score.GetDecryptedInt);
				Assert.False(game.playerController.Dead);
			}
		}

		[Fact]
		public void EnemyPieceHitWithoutStreakEndsTheRunOnTheGameOverPanel()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f);
				Crash(f, game);
				Assert.True(game.playerController.Dead);
				Assert.Equal(8, game.playerController.CurrentFloor);
				// The platform reports the reached level as the run's score.
				Assert.Equal(1, ScoreManager.Instance.LastScore);
			}
		}

		[Fact]
		public void PassingTheLastFloorLevelsUpAndStartsTheNextLevel()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f);
				Assert.Equal(1, game.Level.GetDecryptedInt);
				f.Do(null, () => Lay(game, n => Gap) || game.Level.GetDecryptedInt == 2);
				Assert.Equal(DDGameManager.GameStates.Playing, game.GameState);
				Assert.Equal(1, game.playerController.CurrentFloor);
				Assert.Equal(22, game.LevelScore);
				Assert.Equal(PANEL.NONE, PanelManager.Instance.type);
			}
		}

		[Fact]
		public void InGameTutorialWaitsForATapAndADragAndIsRememberedOnceDone()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f, tutorialSeen: false);
				Rigidbody ball = game.playerController.GetComponent<Rigidbody>();
				f.Do(null, () => game.TutorialPause);
				EngineLoop.Run(1f);
				Assert.Equal(2f, ball.transform.position.y);
				f.Tap(540, 960);
				Assert.False(game.TutorialPause);
				// A drag to the left turns the tower by 135 degrees, which brings the first floor's opening under the ball.
				f.Do("press 800 960");
				f.Do("move 575 960");
				f.Do("release", () => game.CurrentTutorialStep == 1);
				Assert.Equal(1, PlatformPanelManager.Instance.tutorialStep);
				Assert.False(PlatformPanelManager.Instance.IsTutorialComplete());
				f.Do(null, () => game.CurrentTutorialStep == 2);
				Assert.Equal(2, game.playerController.CurrentFloor);
				Assert.True(PlatformPanelManager.Instance.IsTutorialComplete());
			}
		}

		[Fact]
		public void PausedRunResumesOrQuitsToTheLobby()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f, returning: true);
				Rigidbody ball = game.playerController.GetComponent<Rigidbody>();
				f.Do(null, () => Lay(game, n => n < 3 ? Gap : Piece) || game.playerController.CurrentFloor == 3);
				int score = game.Score.GetDecryptedInt;
				// The in-game bar's pause button opens the pause panel; resume goes on with the same run.
				f.Do("tap pauseButton", () => Flows.Shown(PANEL.PAUSE) && game.Paused && ball.isKinematic);
				f.Do("tap resumeButton", () => PanelManager.Instance.type == PANEL.NONE && !game.Paused && !ball.isKinematic);
				Assert.Equal(3, game.playerController.CurrentFloor);
				Assert.Equal(score, game.Score.GetDecryptedInt);
				// The app leaving the screen during a run opens the pause panel too, and it stays when the app comes back.
				f.Do("background", () => Flows.Shown(PANEL.PAUSE) && game.Paused);
				f.Do("foreground");
				EngineLoop.Run(1f);
				Assert.True(Flows.Shown(PANEL.PAUSE) && game.Paused);
				f.Do("tap homeButton", () => Flows.Shown(PANEL.GAME_SELECTION));
				Assert.Equal(SCENE.MAIN, PlatformPanelManager.Instance.currentScene);
				Assert.Equal(DDGameManager.GameStates.Prepare, game.GameState);
				// In the lobby the app's pause opens no pause panel.
				f.Do("background");
				EngineLoop.Run(1f);
				Assert.Equal(PANEL.GAME_SELECTION, PanelManager.Instance.type);
			}
		}

		[Fact]
		public void TicketPickupQueuesTheTicketEvent()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f);
				long queued = ScoreManager.Instance.GetQueuedScore(Game, Game + "-TicketEvent");
				bool placed = false;
				// The ticket of the first enemy floor floats in the ball's way down.
				f.Do(null, () =>
				{
					Lay(game, n => Gap);
					Cheese_Behavior floor = game.cheeseSpawner.activePool.Find(c => c.Ticket != null && !c.DidExplode);
					if (!placed && floor != null)
					{
						placed = true;
						floor.Ticket.gameObject.SetActive(false);
						floor.Ticket.transform.position = new Vector3(0f, floor.transform.position.y + 0.75f, -1.5f);
						floor.Ticket.gameObject.SetActive(true);
					}
					return ScoreManager.Instance.GetQueuedScore(Game, Game + "-TicketEvent") > queued;
				});
				Assert.Equal(queued + 1, ScoreManager.Instance.GetQueuedScore(Game, Game + "-TicketEvent"));
			}
		}

		[Fact]
		public void RunEndCreditsTheTicketsAndShowsThemWithTheLeaderboard()
		{
			using (var f = new Flows())
			{
				Player rival = f.Server.State.AddPlayer("Rival");
				f.Server.State.Scores.Add(new ScoreRow { Game = Game, Player = rival, Score = 7, Id = "r1", Created = DateTime.UtcNow, Updated = DateTime.UtcNow });
				DDGameManager game = Play(f);
				Player me = f.Me;
				long before = me.Credit;
				f.PlayUntilGameOver();
				// The first game's end shows two tips first.
				EngineLoop.Run(2f);
				f.Do("tap nextButton");
				EngineLoop.Run(1f);
				f.Do("tap nextButton", () => !ForegroundManager.Instance.isPopupShow);
				Gameover gameover = Results(f);

				long tickets = gameover.scoreBoard.totalTickets;
				Assert.True(tickets > 0);
				Assert.True(me.Credit >= before + tickets);
				f.Do(null, () => ForegroundManager.Instance.stripPanel.Online.ticketSize.text == Conversion.AddCommas(before + tickets));
				// The leaderboard reply: the rival first, then the guest with the reached level as score.
				Assert.Equal(2, gameover.leaderContent.CountLeader());
				Assert.Equal(game.Level.GetDecryptedInt, gameover.leaderContent.GetBestScore());
				Assert.Contains("Rank: 2", f.Device.Screen());

				// A second run in the same launch is credited too, on the server and on the strip.
				long second = me.Credit, shown = before + tickets;
				f.Do("tap restartButton", () => PanelManager.Instance.type == PANEL.NONE && game.GameState == DDGameManager.GameStates.Playing);
				f.PlayUntilGameOver();
				tickets = Results(f).scoreBoard.totalTickets;
				f.Do(null, () => me.Credit >= second + tickets && ForegroundManager.Instance.stripPanel.Online.ticketSize.text == Conversion.AddCommas(shown + tickets));
			}
		}

		[Fact]
		public void PlayAgainStartsANewRunAndShareAsksAGuestToConnectFacebook()
		{
			using (var f = new Flows())
			{
				DDGameManager game = Play(f, returning: true);
				Crash(f, game);
				Results(f);
				f.Do("tap shareButton", () => ForegroundManager.Instance.isPopupShow);
				Assert.Contains(LanguageManager.Instance.GetTextValue("TALNETRO.Text.FBShare"), f.Device.Screen());
				f.Do("tap button1", () => !ForegroundManager.Instance.isPopupShow);

				f.Do("tap restartButton", () => PanelManager.Instance.type == PANEL.NONE && game.GameState == DDGameManager.GameStates.Playing && !game.Paused);
				Assert.False(game.playerController.Dead);
				Assert.Equal(1, game.playerController.CurrentFloor);
				Assert.Equal(0, game.Score.GetDecryptedInt);
			}
		}

		[Fact]
		public void HiddenPlatformEndsTheRunOnTheHighScorePanel()
		{
			var server = new GameServer(0);
			server.Start();
			try
			{
				World.Fresh();
				Hosts.Map = "*=http://127.0.0.1:" + server.Port;
				// A build whose mini-game data hides the platform on Android (the shipped data does not).
				System.Reflection.FieldInfo field = typeof(MiniGameProperties).GetField("_exclusiveMiniGameData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				object data = field.GetValue(MiniGameProperties.Instance);
				typeof(MiniGameData).GetField("hidePlatform").SetValue(data, "android");
				field.SetValue(MiniGameProperties.Instance, data);
				PlayerPrefs.SetInt("mg_pltf_hs", 9);
				PlayerPrefs.SetInt("BigTimeInGameTutorial" + Game, 1);
				Start.FirstScene.Launch();
				var device = new Start.Device(System.IO.TextWriter.Null);
				Assert.True(EngineLoop.RunUntil(() => Flows.Shown(PANEL.GAME_SELECTION), 60));
				device.Execute("tap PlayGameButton");
				DDGameManager game = Object.FindObjectOfType<DDGameManager>();
				Assert.True(EngineLoop.RunUntil(() => game.GameState == DDGameManager.GameStates.Playing && !game.Paused, 30));
				Assert.True(EngineLoop.RunUntil(() => Lay(game, n => n < 7 ? Gap : n == 7 ? Piece : Enemy) || Flows.Shown(PANEL.HIGHSCORE), 60), device.Screen());

				// The run's score (1 + 2 + ... + 6 for the streak, 1 after the smash) beats the best score kept on the device.
				Assert.Equal(22, PlayerPrefs.GetInt("mg_pltf_hs"));
				Assert.Contains("scoreText: 22", device.Screen());
				Assert.Contains("bestScoreText: 22", device.Screen());
			}
			finally
			{
				server.Stop();
				EngineLoop.Reset(true);
			}
		}

		[Fact]
		public void ReachedLevelIsSavedOnTheServerAndTheServersLevelIsPlayedNext()
		{
			using (var f = new Flows())
			{
				// On one install, an email user passes level 1 and ends the run on level 2.
				DDGameManager game = Play(f, returning: true, email: true);
				f.Do(null, () => Lay(game, n => Gap) || game.Level.GetDecryptedInt == 2);
				Crash(f, game);
				Player me = f.Me;
				f.Do(null, () => me.Achievements.ContainsKey(Game));
				Assert.Equal("2", me.Achievements[Game]);

				// A fresh install (a new data folder, the push question answered before): the login asks the server for the
				// level, and the first game plays it.
				World.Fresh();
				PlayerPrefs.SetInt("BigTimePushPermissionAsked", 1);
				Start.FirstScene.Launch();
				// The day's bonus was taken on the first install.
				f.LoginByEmail();
				game = Object.FindObjectOfType<DDGameManager>();
				PlayerPrefs.SetInt("BigTimeInGameTutorial" + Game, 1);
				f.Do("tap PlayGameButton", () => game.GameState == DDGameManager.GameStates.Playing && !game.Paused);
				Assert.Equal("2", MiniGameProperties.Instance.AchievementData);
				Assert.Equal(2, game.Level.GetDecryptedInt);
			}
		}

		[Fact]
		public void ChosenCharacterIsSavedAndTracked()
		{
			World.Fresh();
			CHARACTER character = PlayerProfile.currentCharacter;
			int tracked = GamePlayTracker.Instance.CharacterID;
			try
			{
				// A character of the list, as its panel lays it out, not chosen yet.
				UnityEngine.SceneManagement.SceneManager.Register("Characters", () =>
				{
					GameObject item = new GameObject("Flora", typeof(RectTransform), typeof(Toggle), typeof(PlayerButton));
					item.GetComponent<PlayerButton>().type = CHARACTER.Flora;
					item.GetComponent<Toggle>().isOn = false;
					foreach (string child in new[] { "BarSelected", "BarUnlocked", "Icon", "TextHeader", "TextInfo" })
					{
						new GameObject(child, typeof(RectTransform), child == "Icon" ? typeof(Image) : typeof(Text)).transform.SetParent(item.transform, false);
					}
				});
				UnityEngine.SceneManagement.SceneManager.LoadScene("Characters");
				EngineLoop.Step();
				new Start.Device(System.IO.TextWriter.Null).Execute("tap Flora");
				Assert.Equal("Flora", PlayerPrefs.GetString("BigTimePlayerPreferredCharacter"));
				Assert.Equal(CHARACTER.Flora, PlayerProfile.currentCharacter);
				Assert.Equal((int)CHARACTER.Flora, GamePlayTracker.Instance.CharacterID);
			}
			finally
			{
				PlayerProfile.currentCharacter = character;
				GamePlayTracker.Instance.CharacterID = tracked;
				EngineLoop.Reset(true);
			}
		}
	}
}
