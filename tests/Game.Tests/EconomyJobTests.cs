// The economy runs through the panels as the user does: the daily bonus, the bank, the wallet, referral and bonus codes,
// invites, the winners and their likes, the draw; the strip's tickets and its tutorial masks as the game drives them.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using TALNETRO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EconomyJobTests
	{
		private static string Strip(Flows f)
		{
			return ForegroundManager.Instance.stripPanel.Online.ticketSize.text;
		}

		/// <summary>Waits for the popup that shows the text, then taps its button.</summary>
		private static void Popup(Flows f, string text, string button = "button1")
		{
			f.Do(null, () => f.Device.Screen().Contains(text));
			f.Do("tap " + button, () => !ForegroundManager.Instance.isPopupShow);
		}

		/// <summary>Takes the day's bonus the lobby offers at once, and declines the storage permission the lobby asks for next.</summary>
		private static void TakeDailyBonus(Flows f, int pod = 1)
		{
			f.TakeDailyBonus(pod);
			Popup(f, "save to your media file", "button2");
		}

		/// <summary>A draw the server made two hours ago, won by a new player holding the tickets.</summary>
		private static void PastDraw(Flows f, string winner, long tickets)
		{
			f.Server.State.AddPlayer(winner).Credit = tickets;
			f.Server.State.Target = DateTime.UtcNow.AddHours(-2);
			f.Server.State.Tick();
		}

		/// <summary>Frames at the device's pace (the draw runs on the server's clock) until the condition holds.</summary>
		private static bool RealTime(Func<bool> until, double seconds)
		{
			// Each frame waits for its time on the clock, so a slow step does not slow the game's clock against the server's.
			Stopwatch clock = Stopwatch.StartNew();
			for (int frame = 1; !until(); frame++)
			{
				if (clock.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				EngineLoop.Step();
				TimeSpan wait = TimeSpan.FromSeconds(frame * EngineLoop.FrameTime) - clock.Elapsed;
				if (wait > TimeSpan.Zero)
				{
					Thread.Sleep(wait);
				}
			}
			return true;
		}

		[Fact]
		public void TheDailyMachineCreditsTheDaysTicketsAndTheButtonThenCountsDown()
		{
			using (var f = new Flows())
			{
				// The lobby asks for the day's bonus by itself; pod 4 turns before it opens.
				f.LoginAsGuest();
				TakeDailyBonus(f, 4);
				Assert.Equal((50L, "50"), (f.Me.Credit, Strip(f)));
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeDailyBonusMultiply"));
				// The charity is off here, so the lobby shows no charity button.
				Assert.DoesNotContain("charityButton", f.Device.Screen());

				// The daily button, tapped when the day's bonus is taken, counts down to the next one.
				f.Tap(540, 960);
				f.Do(null, () => f.Device.Screen().Contains("countDownText"));
				TimeSpan left = TimeSpan.Parse(UnityEngine.Object.FindObjectOfType<PopupDaily>().countDownText.text);
				Assert.InRange((DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow - left).TotalSeconds, -5, 5);
				f.Do("tap closeButton", () => UnityEngine.Object.FindObjectOfType<PopupDaily>() == null);
				Assert.Equal(50, f.Me.Credit);
			}
		}

		[Fact]
		public void TheBankTakesAndGivesBackTicketsWithItsAmountButtons()
		{
			using (var f = new Flows())
			{
				// The bank closes for 15 minutes before a draw: the next draw is a day away.
				f.Server.State.Target = DateTime.UtcNow.AddDays(1);
				Player me = f.LoginByEmail(1000);
				TakeDailyBonus(f);
				f.Do("tap bankButton", () => Flows.Shown(PANEL.BANK));
				Bank bank = UnityEngine.Object.FindObjectOfType<Bank>();

				f.Do("tap Deposit");
				f.Do("tap N1K", () => bank.N1K.interactable && Strip(f) == "50");
				Assert.Equal((50L, 1000L), (me.Credit, me.Bank));
				Assert.Equal("1,000", bank.BankContent.ticketText.text);
				f.Do("tap N100");
				Popup(f, "You do not have enough tickets in the bank.");

				// A withdrawal of more than the bank holds takes it all.
				f.Do("tap Withdraw");
				f.Do("tap N10K", () => bank.N10K.interactable && Strip(f) == "1,050");
				Assert.Equal((1050L, 0L), (me.Credit, me.Bank));
				f.Do("tap N100");
				Popup(f, "Your bank has no tickets.");
			}
		}

		[Fact]
		public void TheWalletConvertsTicketsToCashAndCashesItOut()
		{
			using (var f = new Flows())
			{
				// Alone in the last pot, the user won its draw two hours ago: the prize is in the wallet. The next draw is 22 hours
				// away (the wallet closes around a draw), and the new pot holds the tickets earned since. A new app process: the
				// lobby asks for the server's messages on its first showing.
				Constants.COUNT_SOCIALTEXT = 0;
				Player me = f.EmailAccount();
				me.Credit = 10000;
				f.Server.State.Target = DateTime.UtcNow.AddHours(-2);
				f.Server.State.Tick();
				me.Credit = 10000;
				f.LoginByEmail();
				LobbyTests.Answered();
				f.TakeDailyBonus();
				Popup(f, "You won the draw " + f.Server.State.LastPot + ": $1000!");
				f.Do("tap walletButton", () => Flows.Shown(PANEL.INVITE_STATUS) && !ForegroundManager.Instance.isLoading);
				InviteStatusToggle earned = UnityEngine.Object.FindObjectOfType<InviteStatusToggle>();
				Assert.Equal("$ 1000.00", earned.balance.text);

				f.Do("tap transferButton");
				Popup(f, "Convert <color=#ffcc00>10,000</color> tickets");
				f.Do(null, () => !ForegroundManager.Instance.isLoading && Strip(f) == "50");
				Assert.Equal((50L, 1000.1), (me.Credit, me.CashBalance));
				Assert.Equal("$ 1000.10", earned.balance.text);
				Assert.Contains("userName: Ticket Conversion", f.Device.Screen());

				// The cash-out asks for the PayPal email: an empty one is refused.
				f.Do("tap paypalButton", () => f.Device.Screen().Contains("Cashed Out"));
				f.Do("tap button1");
				Popup(f, "Please enter a valid email address.");
				Assert.Equal((1000.1, 0.0), (me.CashBalance, me.PendingCash));
				f.Do("tap paypalButton", () => f.Device.Screen().Contains("Cashed Out"));
				f.Do("type emailInput ann@paypal.example");
				f.Do("tap button1", () => !ForegroundManager.Instance.isLoading && earned.processing.text == "$ 1000.10");
				Assert.Equal((0.0, 1000.1, "ann@paypal.example"), (me.CashBalance, me.PendingCash, me.CashEmail));
				Assert.Equal("$ 0.00", earned.balance.text);
			}
		}

		[Fact]
		public void TheAccountPanelTakesAFriendsReferralCodeButNotTheUsersOwn()
		{
			using (var f = new Flows())
			{
				Player friend = f.Server.State.AddPlayer("Friend");
				Player me = f.LoginByEmail();
				TakeDailyBonus(f);
				f.Do("tap settingsButton", () => Flows.Shown(PANEL.ACCOUNT));

				// The code is typed into the welcome popup's field; the user's own code and a wrong one are refused.
				foreach ((string code, string refusal) in new[] { (me.RefCode, "You cannot use your own referral code."), ("nosuchcode", "This referral code is not valid.") })
				{
					f.Do("tap enterButton", () => ForegroundManager.Instance.isPopupShow);
					f.Do("type textInput " + code);
					f.Do("tap button1");
					Popup(f, refusal);
				}
				Assert.Equal(string.Empty, me.RefUsed);

				f.Do("tap enterButton", () => ForegroundManager.Instance.isPopupShow);
				f.Do("type textInput " + friend.RefCode);
				f.Do("tap button1", () => me.RefUsed == friend.RefCode && Strip(f) == "2,550");
				Assert.Equal((2550L, 2500L), (me.Credit, friend.Credit));
				Assert.DoesNotContain("enterButton", f.Device.Screen());
			}
		}

		[Fact]
		public void ABonusCodeEndingInAnExclamationMarkAddsItsTicketsOnce()
		{
			using (var f = new Flows())
			{
				Player me = f.LoginByEmail();
				TakeDailyBonus(f);
				f.Do("tap settingsButton", () => Flows.Shown(PANEL.ACCOUNT));
				f.Do("tap enterButton", () => ForegroundManager.Instance.isPopupShow);
				f.Do("type textInput SP26!");
				f.Do("tap button1", () => me.Credit == 2550 && PlayerProfile.refUsed);
				Assert.Equal("2,550", Strip(f));
				Assert.DoesNotContain("enterButton", f.Device.Screen());
			}
		}

		[Fact]
		public void InviteFriendsSharesTheCodeAndTextsTheContactsTheDeviceHandsOver()
		{
			using (var f = new Flows())
			{
				f.LoginAsGuest();
				TakeDailyBonus(f);
				f.Do("tap settingsButton", () => Flows.Shown(PANEL.ACCOUNT));
				f.Do("tap inviteButton", () => Flows.Shown(PANEL.INVITE_FRIENDS));
				string code = f.Me.RefCode.ToUpper();
				Assert.Contains("codeText: " + code, f.Device.Screen());

				int calls = AndroidJavaObject.Calls.Count;
				f.Do("tap shareCode");
				Assert.Contains(AndroidJavaObject.Calls.Skip(calls), c => c.Contains(".SendEmailMessage(") && c.Contains(code));

				// The invite buttons ask the device for its contacts, which the user allows; SMS then asks for the contact list.
				f.Do("tap inviteFriends", () => Flows.Shown(PANEL.INVITE_BUTTONS));
				Assert.Contains(AndroidJavaObject.Calls.Skip(calls), c => c.Contains(".AskForDeviceContactsPermission("));
				f.Do("tap smsButton");
				Assert.Contains(AndroidJavaObject.Calls.Skip(calls), c => c.EndsWith(".AskForContactSMS()"));

				// The device hands over the two contacts the user picked; the chosen one gets a text, and on its sending the
				// server holds the invite.
				f.Do("send NativeManager contactListSMS [{\"fName\":\"Bea\",\"lName\":\"Cruz\",\"phones\":[\"555-010-0001\"]},{\"fName\":\"Dan\",\"lName\":\"Eng\",\"phones\":[\"555-010-0002\"]}]", () => Flows.Shown(PANEL.CONTACT_LIST));
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FriendList>().Length);
				f.Do("tap Dan Eng");
				f.Do("tap sendButton");
				Assert.Contains(AndroidJavaObject.Calls.Skip(calls), c => c.Contains(".SendSMSMessage(") && c.Contains(code) && c.EndsWith("555-010-0002)"));
				f.Do("send NativeManager smsFinishedWithResult Sent", () => f.Me.Invites.Count == 1);
				Assert.Contains("Dan", Newtonsoft.Json.JsonConvert.SerializeObject(f.Me.Invites));
			}
		}

		[Fact]
		public void TheWinnersListOpensAWinnerWhomTheUserCanLikeOnce()
		{
			using (var f = new Flows())
			{
				PastDraw(f, "Ann", 500);
				PastDraw(f, "Bob", 700);
				f.LoginAsGuest();
				TakeDailyBonus(f);
				f.Do("tap talnetroButton", () => Flows.Shown(PANEL.WINNERS) && f.Device.Screen().Contains("controls: TalnetroObject TalnetroObject backButton"));
				Assert.Equal(2, f.Device.Screen().Split("prizeText: $1,000").Length - 1);

				f.Do("tap TalnetroObject", () => Flows.Shown(PANEL.WINNER));
				WinnerRecord bob = f.Server.State.Winners[0];
				Assert.Contains("ticketEntered: 700 tickets entered", f.Device.Screen());
				Assert.Contains("like: 0 likes", f.Device.Screen());

				// A double tap on the photo likes the winner; a second one does nothing.
				for (int i = 0; i < 2; i++)
				{
					f.Do("tap imageButton");
					f.Do("tap imageButton", () => bob.likes == 1);
					EngineLoop.Run(1f);
				}
				Assert.Equal(1, bob.likes);
				Assert.Contains("like: 1 like", f.Device.Screen());
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeLikeTALNETRO" + bob.winnerId));
			}
		}

		[Fact]
		public void EachDrawOfALaunchRevealsItsWinnerThenTheLobbyComesBack()
		{
			// The server announces each draw's result for 10 seconds (a 24th of its 240-second pot); the app starts just
			// after a draw, during the announcement, and the next draw comes 50 seconds later.
			using (var f = new Flows(240))
			{
				Player ann = f.Server.State.AddPlayer("Ann");
				ann.Credit = 1000000000;
				f.Server.State.Target = DateTime.UtcNow;
				f.Server.State.Tick();
				f.Server.State.Target = DateTime.UtcNow.AddSeconds(50);
				// The device answered the prompts before: no question of the lobby's covers a reveal, however slow the frames.
				LobbyTests.Answered();
				f.LoginAsGuest();
				f.TakeDailyBonus();
				for (int i = 0; i < 2; i++)
				{
					DateTime draw = i == 0 ? f.Server.State.LastDraw : f.Server.State.Target;
					// At the announcement's end the ticket's reveal shows the winner, then plays while the strip's tickets drain; the
					// user watches it (the first one for 25 seconds, while the next draw comes nearer), then a tap ends it: the client
					// asks for the user and the next pot (GET_USER_POT), whose prize the reveal shows, and the end animation's event
					// runs the sponsor's (Kiip) offer, which closes the reveal and opens the lobby.
					Assert.True(RealTime(() => Flows.Shown(PANEL.TALNETRO_VORTEX) && GameObject.Find("BigWinnerName") != null && GameObject.Find("BigWinnerName").GetComponent<TextMesh>().text != "", 60), f.Device.Screen());
					Assert.InRange((DateTime.UtcNow - draw).TotalSeconds, 10, 16);
					Assert.Equal(ann.Name, GameObject.Find("BigWinnerName").GetComponent<TextMesh>().text);
					Assert.Equal("$1,000", GameObject.Find("BigWinnerQuote").GetComponent<TextMesh>().text);
					TextMesh prize = GameObject.Find("NextPrize/Prize").GetComponent<TextMesh>();
					RealTime(() => false, i == 0 ? 25 : 8);
					f.Tap(540, 960);
					f.Do(null, () => prize.text == "$1,000");
					Assert.True(PlayerProfile.IsDrawViewed);
					f.Do(null, () => Flows.Shown(PANEL.GAME_SELECTION) && !Constants.IS_DRAWING);
					Assert.Null(GameObject.Find("BigWinner(Clone)"));
					Assert.False(PlayerPrefs.HasKey("BigTimeWinnerFirstName"));
					ann.Credit = 1000000000;
				}
			}
		}

		[Fact]
		public void TheStripMasksAllButEachTourStepsButtonUntilTheUserGoesOn()
		{
			using (var f = new Flows())
			{
				f.LoginAsGuest();
				TakeDailyBonus(f);
				StripBtnOnline strip = ForegroundManager.Instance.stripPanel.Online;
				Transform[] buttons = { strip.homeButton, strip.talnetroButton, strip.bankButton, strip.charityButton, strip.freeButton, strip.settingButton };
				int steps = 0;
				// The lobby's first-time tour, as GameSelection runs it: the bank button, then the winners button.
				foreach ((TUTORIAL_MASK mask, Transform button, string text) in new[] { (TUTORIAL_MASK.BANK_BTN, strip.bankButton, "This is the bank"), (TUTORIAL_MASK.WINRS_BTN, strip.talnetroButton, "see the draw and its winners") })
				{
					ForegroundManager.Instance.OpenFirstTutorial(mask, ROBOT_POS.BOTTOM_LEFT, () => steps++, new Vector3(0f, 40f, 0f));
					f.Do(null, () => button.gameObject.activeSelf);
					Assert.Equal(new[] { button }, buttons.Where(b => b.gameObject.activeSelf));
					Assert.True(strip.overlay.gameObject.activeSelf);
					Assert.Contains(text, f.Device.Screen());
					f.Do("tap nextButton", () => !strip.overlay.gameObject.activeSelf);
					Assert.DoesNotContain(buttons, b => b.gameObject.activeSelf);
				}
				Assert.Equal(2, steps);
				Assert.False(ForegroundManager.Instance.isPopupShow);
			}
		}
	}
}
