// The ticket economy as the lobby shows it: amounts and times, the saved mini-game level, boosters and the ad rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using Start;
using TALNETRO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts from World.Fresh and calls EngineLoop.Reset(true) in a finally block, so a
	/// failed assertion does not carry scenes, prefs or singletons into the next test. Tests that
	/// also change static events or singleton fields undo those changes in the same finally block.
	/// </summary>
	public class EconomyTests
	{
		/// <summary>Hands a GET_USER_START reply to NetworkCommunication, as its request's success does.</summary>
		private static void UserStartReply(string json)
		{
			// CheckUserInfo is non-public, so it is found by reflection and invoked on the
			// NetworkCommunication singleton. An exception thrown inside it reaches the test
			// wrapped in a TargetInvocationException.
			typeof(NetworkCommunication).GetMethod("CheckUserInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(NetworkCommunication.Instance, new object[] { json });
		}

		private static string User(long tickets, long bank, int level)
		{
			// Builds only the "user" member, without the outer braces, so callers can put other
			// members such as ad rules in front of it. The level goes in as a quoted string, and
			// both credits go in as bare numbers.
			return "\"user\":[{\"name\":\"Ann\",\"level\":\"" + level + "\",\"currentCredit\":" + tickets + ",\"bankCredit\":" + bank + ",\"lastUpdate\":\"2020-01-01 00:00:00.0\"},{},{}]";
		}

		[Fact]
		public void StripAndBankShowTicketsWithThousandsSeparators()
		{
			World.Fresh();
			try
			{
				FirstScene.Launch();
				UserStartReply("{" + User(1234567, 25000, 3) + "}");
				// 1234567 tickets must show as "1,234,567".
				Assert.Equal("1,234,567", ForegroundManager.Instance.stripPanel.Online.ticketSize.text);

				// The true argument includes inactive children, because the bank panel is looked
				// up before it is switched on. OnPanelReady is then called directly so the panel
				// fills in its text.
				Bank bank = GameObject.Find("TalnetroDevicePanel").GetComponentsInChildren<Bank>(true)[0];
				bank.gameObject.SetActive(true);
				bank.OnPanelReady();
				Assert.Equal("25,000", bank.BankContent.ticketText.text);
			}
			finally
			{
				EngineLoop.Reset(true);
			}
		}

		[Fact]
		public void UsedOfferCountsDownAsHoursMinutesSeconds()
		{
			World.Fresh();
			try
			{
				// The tweet offer was taken an hour ago; it comes back after its 4 hours.
				PlayerPrefs.SetString("BigTimeOfferCountdownTWEET", DateTime.UtcNow.AddHours(-1).Ticks.ToString());
				FreeButton offer = null;
				SceneManager.Register("Offer", () =>
				{
					// The builder runs when the scene loads and creates the hierarchy FreeButton
					// reads: Bar, then BackgroundTickets holding TextInfo and TKImage. The
					// assertion below finds TextInfo by that same path.
					offer = new GameObject("TWEET", typeof(RectTransform), typeof(Image), typeof(Button), typeof(FreeButton)).GetComponent<FreeButton>();
					offer.ButtonType = OFFER_TYPE.TWEET;
					Transform tickets = new GameObject("BackgroundTickets", typeof(RectTransform)).transform;
					tickets.SetParent(new GameObject("Bar", typeof(RectTransform)).transform, false);
					tickets.parent.SetParent(offer.transform, false);
					new GameObject("TextInfo", typeof(RectTransform), typeof(Text)).transform.SetParent(tickets, false);
					new GameObject("TKImage", typeof(RectTransform), typeof(Image)).transform.SetParent(tickets, false);
				});
				SceneManager.LoadScene("Offer");
				EngineLoop.Step();
				// An offer taken one hour into a four-hour wait has 3:00:00 left. The prefix
				// 02:59:5 allows 1 to 10 seconds spent loading the scene and stepping a frame, and
				// the button must stay unclickable while the countdown runs.
				Assert.StartsWith("02:59:5", offer.transform.Find("Bar/BackgroundTickets/TextInfo").GetComponent<Text>().text);
				Assert.False(offer.GetComponent<Button>().interactable);
			}
			finally
			{
				EngineLoop.Reset(true);
			}
		}

		/// <summary>
		/// Each call loads the mini-game scene anew, so a later call starts from whatever LoadData
		/// then finds in PlayerPrefs.
		/// </summary>
		private static DDGameManager MiniGameScene()
		{
			SceneManager.LoadScene(MiniGameProperties.Instance.GameScene());
			return UnityEngine.Object.FindObjectOfType<DDGameManager>();
		}

		[Fact]
		public void MiniGameLevelIsSavedEncryptedPerPlayerAndComesBack()
		{
			World.Fresh();
			try
			{
				Prefabs.Register();
				NetworkID.UserID = "u7";
				DDGameManager game = MiniGameScene();
				game.gameManager.LoadData();
				Assert.Equal(1, game.Level.GetDecryptedInt);
				game.GameOver(true);
				string saved = PlayerPrefs.GetString(game.gameManager.GetSaveKey());
				// Winning takes the level to 2, and the stored string must not be a plain "2"
				// because the level is kept encrypted.
				Assert.NotEqual("2", saved);

				// The next launch finds the level; another player starts at 1.
				game = MiniGameScene();
				game.gameManager.LoadData();
				Assert.Equal(2, game.Level.GetDecryptedInt);
				// Changing the user id changes the save key, so u8 finds no saved level and starts
				// at 1.
				NetworkID.UserID = "u8";
				game.gameManager.LoadData();
				Assert.Equal(1, game.Level.GetDecryptedInt);

				// The level held on the server wins when it is higher, and is saved.
				NetworkID.UserID = "u7";
				// The server reports 7, which is above the saved 2, so LoadData is expected to
				// take 7 and rewrite the saved value.
				MiniGameProperties.Instance.OnGetGameAchievementsSucceed("7");
				game.gameManager.LoadData();
				Assert.Equal(7, game.Level.GetDecryptedInt);
				Assert.NotEqual(saved, PlayerPrefs.GetString(game.gameManager.GetSaveKey()));
			}
			finally
			{
				EngineLoop.Reset(true);
			}
		}

		[Fact]
		public void OfflineBoostersLastTheirTimeAndMultiplyByFamily()
		{
			World.Fresh();
			bool online = NetworkCommunication.Instance.isOnline;
			// The original flag is kept here and restored in finally, so the boosters below go
			// through the offline path.
			NetworkCommunication.Instance.isOnline = false;
			try
			{
				// The daily bonus's boosters: family SUPER, MEGA or EPIC (2, 3, 4 times the tickets), variant n lasts n times 5 minutes.
				var expected = new Dictionary<BoosterType, int[]>
				{
					{ BoosterType.SUPER, new[] { 2, 5 } }, { BoosterType.MEGA3X, new[] { 3, 15 } }, { BoosterType.EPIC7X, new[] { 4, 35 } }
				};
				foreach (KeyValuePair<BoosterType, int[]> booster in expected)
				{
					NetworkCommunication.Instance.AddAndActivateBooster(booster.Key);
					Assert.Equal(booster.Value[0], BoosterManager.Instance.Influence);
					// The variants last 5, 15 and 35 minutes. For example, MEGA3X must report
					// between 895 and 900 seconds, and the 5-second margin covers the time between
					// activation and this check.
					Assert.InRange(BoosterManager.Instance.GetActiveBoosterTimeSeconds(), booster.Value[1] * 60 - 5, booster.Value[1] * 60);
				}
				// Each activation replaces the previous booster, so the last one in the list,
				// EPIC7X, is the active one.
				Assert.Equal("Epic", BoosterManager.Instance.GetBoosterName());

				// Once it has run out, the booster is gone and tickets count once.
				BoosterManager.Instance.ActiveBooster.ExpirationTime = DateTime.UtcNow.AddSeconds(-1);
				// Reading Influence after the expiry is expected to drop the booster and delete
				// its offline cache entry.
				Assert.Equal(1, BoosterManager.Instance.Influence);
				Assert.Null(BoosterManager.Instance.ActiveBooster);
				Assert.False(PlayerPrefs.HasKey("BigTimeOfflineBoosterCache"));
			}
			finally
			{
				NetworkCommunication.Instance.isOnline = online;
				// Cleared in finally so that an active booster left by a failed assertion does not
				// reach later tests.
				BoosterManager.Instance.ActiveBooster = null;
				EngineLoop.Reset(true);
			}
		}

		[Fact]
		public void AdsBetweenGamesFollowTheServersRulesForThePlayersLevel()
		{
			World.Fresh();
			var shown = new List<string>();
			Action interstitial = () => shown.Add("interstitial"), video = () => shown.Add("video");
			// These are static events, so the handlers are removed in finally to keep later tests
			// from adding to this list.
			IronSource.onInterstitialAdOpenedEvent += interstitial;
			IronSource.onRewardedVideoAdOpenedEvent += video;
			try
			{
				FirstScene.Launch();
				const string rules = "\"adsdist\":[{\"typeName\":\"Video\",\"levelMin\":1,\"levelMax\":5,\"frequency\":4}]";
				// Each level gets its own user reply carrying the same rule, followed by four lost
				// games, for eight ShowAds calls in all.
				foreach (int level in new[] { 3, 8 })
				{
					UserStartReply("{" + rules + "," + User(0, 0, level) + "}");
					for (int loss = 0; loss < 4; loss++)
					{
						AdMediator.Instance.ShowAds(true, true);
					}
				}
				// Level 3 has a video rule: every 2nd loss an interstitial, the 4th a video; level 8 has none.
				Assert.Equal(new[] { "interstitial", "video", "interstitial", "interstitial" }, shown);
			}
			finally
			{
				IronSource.onInterstitialAdOpenedEvent -= interstitial;
				IronSource.onRewardedVideoAdOpenedEvent -= video;
				EngineLoop.Reset(true);
			}
		}
	}
}
