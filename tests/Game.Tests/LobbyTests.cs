// The lobby as the user runs it: language, settings, free stuff (video, social, offer walls, cross-promotion),
// rating, contest rules, server messages, tutorials and the permission and push prompts.
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using GameServerStandIn;
using TALNETRO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		private static readonly string[] _prompts = { "rnwd", "adl", "BigTimePushPermissionAsked" };

		/// <summary>The device answered the permission and push prompts before.</summary>
		internal static void Answered()
		{
			foreach (string prompt in _prompts)
			{
				PlayerPrefs.SetInt(prompt, 1);
			}
		}

		/// <summary>A guest in the lobby, back from the day's bonus (50 tickets), on a device that answered the prompts before.</summary>
		private static void Lobby(Flows f)
		{
			f.LoginAsGuest();
			Answered();
			f.TakeDailyBonus();
		}

		/// <summary>From the lobby, the mini-game's play button (its in-game tutorial seen) starts a run, played to the game over panel.</summary>
		private static void Play(Flows f)
		{
			PlayerPrefs.SetInt("BigTimeInGameTutorial" + PlatformPanelManager.Instance.gameInfo.IdAsString, 1);
			f.Do("tap PlayGameButton", () => PlatformPanelManager.Instance.currentScene == SCENE.GAME && PanelManager.Instance.type == PANEL.NONE);
			f.PlayUntilGameOver();
		}

		/// <summary>Waits for the step of the first-time tutorial that shows the text and taps its next button.</summary>
		private static void Tour(Flows f, string text)
		{
			f.Do(null, () => Object.FindObjectOfType<PopupFirstTutorial>() != null && f.Device.Screen().Contains(text));
			f.Do("tap nextButton", () => !f.Device.Screen().Contains(text));
		}

		private static void Open(Flows f, string button, PANEL panel)
		{
			f.Do("tap " + button, () => Flows.Shown(panel));
		}

		/// <summary>Waits for the popup that shows the text and taps its button (button1 or button2).</summary>
		private static void Popup(Flows f, string text, string button = "button1")
		{
			f.Do(null, () => ForegroundManager.Instance.isPopupShow && f.Device.Screen().Contains(text));
			f.Do("tap " + button, () => !f.Device.Screen().Contains(text));
		}

		/// <summary>Waits until the server holds the tickets and the strip shows them.</summary>
		private static void Tickets(Flows f, long tickets)
		{
			f.Do(null, () => f.Me.Credit == tickets && ForegroundManager.Instance.stripPanel.Online.ticketSize.text == Conversion.AddCommas(tickets));
		}

		private static FreeButton Offer(OFFER_TYPE type)
		{
			return Object.FindObjectOfType<FreePanelContent>().freeButtons.Single(b => b.ButtonType == type);
		}

		private static bool Bridged(string call)
		{
			return AndroidJavaObject.Calls.Any(c => c.EndsWith("." + call));
		}

		[Fact]
		public void LanguagePanelSwitchesTheLanguage()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "settingsButton", PANEL.ACCOUNT);
				Open(f, "languageButton", PANEL.LANGUAGE);
				LanguagePanel languages = Object.FindObjectOfType<LanguagePanel>();
				Assert.Equal("English", languages.CurrentLanguage.text);
				// Each language's button is named alike; the user taps the name it shows.
				f.Do("tap Español");
				Assert.Equal("Español", languages.CurrentLanguage.text);
				Assert.Equal("es", PlayerPrefs.GetString("BigTimeCurrentLanguageCode"));
				f.Do("tap English");
				Assert.Equal(("English", "en"), (languages.CurrentLanguage.text, PlayerPrefs.GetString("BigTimeCurrentLanguageCode")));
			}
		}

		[Fact]
		public void SettingsSlidersKeepTheVolumes()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "settingsButton", PANEL.ACCOUNT);
				Open(f, "settingButton", PANEL.SETTINGS);
				f.Do("slide music 0.25");
				f.Do("slide sfx 0.5");
				Assert.Equal(new[] { 0.25f, 0.5f }, new[] { PlayerPrefs.GetFloat("com.fenletra.daringdescentaudio_key_music"), PlayerPrefs.GetFloat("com.fenletra.daringdescentaudio_key_sfx") });
				Open(f, "backButton", PANEL.ACCOUNT);
				Open(f, "settingButton", PANEL.SETTINGS);
				Settings settings = Object.FindObjectOfType<Settings>();
				Assert.Equal(new[] { 0.25f, 0.5f }, new[] { settings.music.value, settings.sfx.value });
			}
		}

		[Fact]
		public void InHouseVideoPlaysInTheLobbyAndItsCloseUsesItsView()
		{
			using (var f = new Flows())
			{
				int calls = AndroidJavaObject.Calls.Count;
				Lobby(f);
				// The server lists one in-house video: the lobby checks its address and has the device play it under the ad foreground;
				// the device tells when it closed, which takes the foreground away and uses the ad's one view (its weight, 1).
				f.Do(null, () => AndroidJavaObject.Calls.Skip(calls).Any(c => c.Contains(".ShowVideoAdUrl(") && c.Contains("/ads/in-house-1.mp4")));
				f.Do(null, () => !ForegroundManager.Instance.TalnetroAdIsOpen() && PlayerPrefs.GetString("waddblist") == string.Empty);
			}
		}

		[Fact]
		public void RewardedVideoCreditsTicketsAndCountsTheDay()
		{
			using (var f = new Flows(pushAnswered: false))
			{
				f.LoginAsGuest();
				f.TakeDailyBonus();
				Popup(f, "Would you like to hear about draws, winners and free tickets?");
				Open(f, "freeButton", PANEL.FREE_STUFF);
				f.Do("tap VIDEO");
				Popup(f, "You earned 25 tickets!");
				Tickets(f, 75);
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeVideosWatchedToday"));
			}
		}

		[Fact]
		public void TwitterOffersCreditTicketsAndFacebookLikeHidesItsOffer()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "freeButton", PANEL.FREE_STUFF);
				f.Do("tap FOLLOW_TWEET");
				f.Do("background");
				f.Do("foreground");
				Tickets(f, 100);
				Assert.False(Offer(OFFER_TYPE.FOLLOW_TWEET).gameObject.activeSelf);

				f.Do("tap TWEET");
				Tickets(f, 150);
				Assert.False(Offer(OFFER_TYPE.TWEET).GetComponent<Button>().interactable);
				Assert.StartsWith("03:59:5", Offer(OFFER_TYPE.TWEET).transform.Find("Bar/BackgroundTickets/TextInfo").GetComponent<Text>().text);

				f.Do("tap LIKE_FB");
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimePlayerLikedUsOnFacebook"));
				Assert.False(Offer(OFFER_TYPE.LIKE_FB).gameObject.activeSelf);
			}
		}

		[Fact]
		public void FacebookUserSharesTheGameAndTheOfferWaits()
		{
			FB.LocalUserId = "fb-ann";
			FB.LocalAccessToken = "fb-token";
			try
			{
				using (var f = new Flows())
				{
					Player ann = f.Server.State.AddPlayer("Ann");
					ann.FbId = "fb-ann";
					ann.PolicyAccepted = true;
					f.Do(null, () => Flows.Shown(PANEL.LOGIN_CHOICE), 60f);
					Answered();
					PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
					f.Do("tap FacebookButton", () => Flows.Shown(PANEL.GAME_SELECTION));
					f.TakeDailyBonus();
					Open(f, "freeButton", PANEL.FREE_STUFF);
					f.Do("tap SHARE_FB", () => !Offer(OFFER_TYPE.SHARE_FB).GetComponent<Button>().interactable);
				}
			}
			finally
			{
				FB.LocalUserId = FB.LocalAccessToken = null;
				FB.LogOut();
			}
		}

		[Fact]
		public void OfferWallsCreditWhatTheyPayAndSurveysWait()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "freeButton", PANEL.FREE_STUFF);
				// The offer network reports what the user earned; each offer wall pays what was reported since the last one.
				f.Do("offers 40");
				f.Do("tap SUPERSONIC_OFFERS");
				Popup(f, "You earned 40 tickets!");
				Tickets(f, 90);
				f.Do("offers 15");
				f.Do("tap SUPERSONIC_OFFERS");
				Popup(f, "You earned 15 tickets!");
				Tickets(f, 105);
				f.Do("tap SUPERSONIC_OFFERS");
				EngineLoop.Run(2);
				Assert.False(ForegroundManager.Instance.isPopupShow);

				f.Do("tap NATIVE_X");
				Popup(f, "There are no offers right now.");

				f.Do("tap TAPRESEARCH_SURVEY");
				Assert.Equal(1, PlayerPrefs.GetInt("uvtr"));
				EngineLoop.Run(2);
				Assert.Equal(105, f.Me.Credit);
			}
		}

		[Fact]
		public void CrossPromotionPaysItsBonusOnce()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "freeButton", PANEL.FREE_STUFF);
				f.Do("tap GAME_REWARD");
				Tickets(f, 1050);
				f.Do("tap GAME_REWARD");
				EngineLoop.Run(2);
				Assert.Equal(1050, f.Me.Credit);
				// A later credit adds to the strip that holds the bonus.
				f.Do("offers 40");
				f.Do("tap SUPERSONIC_OFFERS");
				Popup(f, "You earned 40 tickets!");
				Tickets(f, 1090);

				// A new app process on the same data folder: the offer is still taken, and its tap sends no claim.
				EngineLoop.Reset();
				Constants.IS_FIRST_PLAY = true;
				Start.FirstScene.Launch();
				f.Do(null, () => Flows.Shown(PANEL.GAME_SELECTION) && ForegroundManager.Instance.stripPanel.isReady, 60f);
				Open(f, "freeButton", PANEL.FREE_STUFF);
				f.Do("tap GAME_REWARD");
				EngineLoop.Run(2);
				Assert.False(ForegroundManager.Instance.isPopupShow, f.Device.Screen());
				Assert.Equal(1090, f.Me.Credit);
			}
		}

		[Fact]
		public void EverySecondLostGameEndsWithAnInterstitial()
		{
			int interstitials = 0;
			System.Action shown = () => interstitials++;
			IronSource.onInterstitialAdOpenedEvent += shown;
			try
			{
				using (var f = new Flows())
				{
					Lobby(f);
					Play(f);
					Assert.Equal((1, 0), (PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount"), interstitials));
					Gameover gameover = (Gameover)PanelManager.Instance.currentPanel;
					f.Do(null, () => gameover.restartButton.gameObject.activeInHierarchy);
					f.Do("tap restartButton", () => PanelManager.Instance.type == PANEL.NONE);
					f.PlayUntilGameOver();
					Assert.Equal((0, 1), (PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount"), interstitials));
				}
			}
			finally
			{
				IronSource.onInterstitialAdOpenedEvent -= shown;
			}
		}

		[Fact]
		public void LoveButtonAsksForAReviewAndRemembersTheAnswer()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "settingsButton", PANEL.ACCOUNT);
				AndroidJavaObject.Calls.Clear();
				f.Do("tap loveButton");
				Assert.True(Bridged("AlertMessage(Love Daring Descent?, Give us a great review in the app store!)"));
				f.Do("send NativeManager alertTrueFalse 1");
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeUserReview"));
			}
		}

		[Fact]
		public void ContestRulesShowThePageAndKeepItForOffline()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				Open(f, "settingsButton", PANEL.ACCOUNT);
				// The rules site's host points at the server (GAME_HOSTS); the network going down leaves the copy kept from the last visit.
				string rules = "headerText: Official Rules";
				string body = "info: No purchase necessary. Open to players aged 13 & over. / Each ticket in the pot is one entry.";
				f.Do("tap ruleButton", () => f.Device.Screen().Contains(rules) && f.Device.Screen().Contains(body));
				Popup(f, rules);
				Assert.Equal("Official Rules", PlayerPrefs.GetString("BigTimeContestHeader"));
				Assert.StartsWith("No purchase necessary. Open to players aged 13 & over.\nEach ticket", PlayerPrefs.GetString("BigTimeContestBody"));

				f.Do("network off");
				f.Do("tap ruleButton", () => f.Device.Screen().Contains(rules) && f.Device.Screen().Contains(body));
			}
		}

		[Fact]
		public void LevelUpShowsTheNewLevelAndAwardsItsBooster()
		{
			// Levels fifteen lifetime tickets wide on the server, so three games reach level 2 to 4 (level 5 offers a character in
			// place of the booster); the account earned a ticket on another device. The lobby takes the level from the server on
			// every fourth return (the daily machine and three games), and the next game's end shows the level up and its booster.
			using (var f = new Flows(levelTickets: 15))
			{
				f.EmailAccount().Lifetime = 1;
				Player me = f.LoginByEmail();
				Answered();
				f.TakeDailyBonus();
				for (int game = 1; game <= 3; game++)
				{
					Play(f);
					f.Do(null, () => ((Gameover)PanelManager.Instance.currentPanel).homeButton.gameObject.activeInHierarchy);
					// Until then the level stays, and no game's end (the launch's first neither) shows a level up or offers a booster.
					Assert.False(EngineLoop.RunUntil(() => f.Device.Screen().Contains("\nboard ") || ForegroundManager.Instance.isPopupShow, 3f));
					Open(f, "homeButton", PANEL.GAME_SELECTION);
				}
				long level = f.Server.State.Level(me);
				Assert.True(level > 1);
				Play(f);
				LevelUp(f, level.ToString());
				string booster = BoosterManager.Instance.GetBoosterForNextLevel(level).ToString();
				Popup(f, "You got a " + booster.Substring(0, 1) + booster.Substring(1).ToLowerInvariant() + " Booster");
				f.Do(null, () => me.BoosterName == booster);
			}
		}

		/// <summary>Waits for the level-up popup at the game's end, checks the level it shows and taps it away.</summary>
		private static void LevelUp(Flows f, string level)
		{
			f.Do(null, () => f.Device.Screen().Contains("\nboard "));
			Assert.Contains("\nboard " + level + "\n", f.Device.Screen());
			f.Tap(540, 960);
		}

		[Fact]
		public void ServerMessagesShowOnResumeAndPayTheirReward()
		{
			// A new app process: the lobby asks for the share texts on its first showing.
			Constants.COUNT_SOCIALTEXT = 0;
			using (var f = new Flows())
			{
				Lobby(f);
				string share = "Play free games and win cash prizes! Use my code " + f.Me.RefCode.ToUpperInvariant() + ".";
				f.Do(null, () => Constants.TWITTER_TEXT == share);
				Assert.Equal(Constants.TWITTER_TEXT, Constants.FACEBOOK_TEXT);
				f.Me.Messages.Add(new { message = "Welcome back.", reward = 0L, popup = false, subject = "Hello", buttonText = "Ok", buttonLink = string.Empty });
				f.Me.Messages.Add(new { message = "Thanks for playing!", reward = 100L, popup = true, subject = "Gift", buttonText = "Ok", buttonLink = string.Empty });
				f.Me.Messages.Add(new { message = "New levels are out.", reward = 0L, popup = true, subject = "News", buttonText = "Play", buttonLink = "https://www.studio.example/news" });
				f.Do("background");
				f.Do("foreground");
				Popup(f, "You earned 100 tickets!");
				Tickets(f, 150);
				f.Do(null, () => f.Device.Screen().Contains("headerText: News") && f.Device.Screen().Contains("button1Text: Play"));
				Popup(f, "New levels are out.");
			}
		}

		[Fact]
		public void FirstTimeTutorialShowsTheHowToAndToursTheStripAndTheLobbyAfterTheFirstGame()
		{
			// A new app process: the game over panel has not yet shown its part of the tour.
			typeof(Gameover).GetField("_isFirstTimeTutorial", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			using (var f = new Flows())
			{
				f.LoginAsGuest(false);
				Answered();
				f.Do(null, () => Object.FindObjectOfType<PopupTabulating>() != null);
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeShowedTutorials"));
				f.Tap(540, 960);
				f.Do(null, () => Object.FindObjectOfType<PopupTabulating>() == null && !ForegroundManager.Instance.isPopupShow);

				Play(f);
				Tour(f, "These are your tickets. Play to earn more.");
				Tour(f, "This is the prize pot of the next draw.");
				f.Do(null, () => ((Gameover)PanelManager.Instance.currentPanel).homeButton.gameObject.activeInHierarchy);
				Open(f, "homeButton", PANEL.GAME_SELECTION);
				Tour(f, "This is the bank: keep tickets here and take them out later.");
				Assert.Equal(0, PlayerPrefs.GetInt("BigTimeFirstTimeTutorial"));
				Tour(f, "Tap here to see the draw and its winners.");
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeFirstTimeTutorial"));
				Assert.False(Constants.IS_FIRST_TIME_TUTORIAL);
			}
		}

		[Fact]
		public void TheStripShowsTheInfoPopupAndLearnMoreTheTutorialPopup()
		{
			using (var f = new Flows())
			{
				Lobby(f);
				f.Do("tap StripBtnOnline", () => Enumerable.Range(0, 5).All(i => f.Device.Screen().Contains("step" + i + "Text: ")));
				f.Do("tap button1", () => !ForegroundManager.Instance.isPopupShow);
				Open(f, "settingsButton", PANEL.ACCOUNT);
				f.Do("tap learnMoreButton", () => Object.FindObjectOfType<PopupTabulating>() != null && ForegroundManager.Instance.isPopupShow);
				f.Tap(540, 960);
				f.Do(null, () => Object.FindObjectOfType<PopupTabulating>() == null && !ForegroundManager.Instance.isPopupShow);
			}
		}

		[Fact]
		public void LobbyAsksForPushThenStorageThenLocation()
		{
			using (var f = new Flows(pushAnswered: false))
			{
				f.LoginAsGuest();
				AndroidJavaObject.Calls.Clear();
				f.TakeDailyBonus();
				Popup(f, "Would you like to hear about draws, winners and free tickets?");
				Assert.True(PlayerPrefs.GetInt("BigTimePushPermissionAsked") == 1 && Bridged("InitNotication(PUSH_PROJECT_NUMBER_PLACEHOLDER)"));

				Open(f, "freeButton", PANEL.FREE_STUFF);
				Open(f, "backButton", PANEL.GAME_SELECTION);
				Popup(f, "save to your media file");
				Assert.True(PlayerPrefs.GetInt("rnwd") == 1 && Bridged("AskForReadAndWritePermission(UnityEngine.AndroidJavaObject)"));

				// The invite buttons ask for the contacts, which leaves the location question to the lobby.
				Open(f, "settingsButton", PANEL.ACCOUNT);
				Open(f, "inviteButton", PANEL.INVITE_FRIENDS);
				Open(f, "inviteFriends", PANEL.INVITE_BUTTONS);
				Open(f, "backButton", PANEL.INVITE_FRIENDS);
				Open(f, "backButton", PANEL.ACCOUNT);
				Open(f, "backButton", PANEL.GAME_SELECTION);
				Popup(f, "rewards based on your location", "button2");
				Assert.True(PlayerPrefs.GetInt("adl") == 1 && !Bridged("AskForDeviceLocationPermission(UnityEngine.AndroidJavaObject)"));
			}
		}
	}
}
