// The client's requests (LoginManager, NetworkCommunication and the LanlaTix classes over WWW) against the server stand-in, in the first scene.
using System;
using System.IO;
using GameServerStandIn;
using LanlaTix;
using Newtonsoft.Json;
using Start;
using TALNETRO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server, data folder
	/// and launched first scene. The static event handlers added in the constructor are removed
	/// again in Dispose.
	/// </summary>
	public class ServerTests : IDisposable
	{
		/// <summary>
		/// Key and Salt are the client's own encryption constants, so amounts encrypted or
		/// decrypted here match the ones the client stores and sends.
		/// </summary>
		const string Key = Constants.ENCRYPTION_PASSWORD_KEY, Salt = Constants.ENCRYPTION_SALT_VALUE, Mail = "ann@example.com";

		readonly GameServer _server = new GameServer(0);
		/// <summary>
		/// Whichever hooked event fires last writes its answer here. The type varies by event:
		/// UserInfo, string or bool.
		/// </summary>
		object _reply;

		/// <summary>Launches the program against a fresh server and data folder, up to the login choice (the app is registered by then).</summary>
		public ServerTests()
		{
			_server.Start();
			// The events are static, so the same handlers must come off in Dispose; otherwise they
			// would keep writing into a finished test instance.
			NetworkCommunication.OnUserInfoSucceed += OnUser;
			NetworkCommunication.OnAddedCreditSucceed += OnReply;
			NetworkCommunication.OnDaily += OnReply;
			NetworkCommunication.OnBankDeposit += OnReply;
			NetworkCommunication.OnBankWithdraw += OnReply;
			// If the launch fails, the constructor throws and the instance never exists, so xUnit
			// cannot call Dispose. It is called here to stop the server and unhook the events
			// before rethrowing.
			try
			{
				World.Fresh();
				// The host map is set before Launch, so the client's very first requests already
				// reach the local server on the port it was given.
				Hosts.Map = "*=http://127.0.0.1:" + _server.Port;
				FirstScene.Launch();
				// RunUntil steps frames until the condition holds or the limit of 60 passes, and
				// returns false on timeout, which fails the test here.
				Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.LOGIN_CHOICE), 60));
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			NetworkCommunication.OnUserInfoSucceed -= OnUser;
			NetworkCommunication.OnAddedCreditSucceed -= OnReply;
			NetworkCommunication.OnDaily -= OnReply;
			NetworkCommunication.OnBankDeposit -= OnReply;
			NetworkCommunication.OnBankWithdraw -= OnReply;
			_server.Stop();
			EngineLoop.Reset(true);
		}

		/// <summary>
		/// Only the user part of the user-info answer is kept; the ref and daily parts are dropped.
		/// </summary>
		void OnUser(UserInfo user, UserRefInfo refInfo, UserDailyInfo daily) => _reply = user;
		/// <summary>
		/// A bool answer of false is boxed and still non-null, so it ends Reply's wait like any
		/// other answer.
		/// </summary>
		void OnReply<T>(T reply) => _reply = reply;

		static bool Shown(PANEL panel)
		{
			// A panel counts as shown only once it is open and no new panel is still opening, so
			// tests don't act on a panel in transition.
			return PanelManager.Instance.type == panel && PanelManager.Instance.currentPanel.isOpen && !PanelManager.Instance.OpeningNewPanel;
		}

		static long Tickets(string encrypted)
		{
			return Encryption.DecryptLong(Key, Salt, encrypted);
		}

		/// <summary>Logs in as a guest and waits for the user start data the lobby asks for.</summary>
		void Guest()
		{
			LoginManager.Instance.LoginUser(LOGIN_TYPE.GUEST);
			Assert.True(EngineLoop.RunUntil(() => ForegroundManager.Instance.stripPanel.isReady, 30));
		}

		/// <summary>Sends the request and steps the frames until the client raises its answer.</summary>
		T Reply<T>(Action request)
		{
			// Clearing first stops an answer from an earlier request from ending this wait.
			_reply = null;
			request();
			Assert.True(EngineLoop.RunUntil(() => _reply != null, 15));
			// The cast fails if the event that fired carries a type other than T.
			return (T)_reply;
		}

		/// <summary>Asks for the user info, which the client stores in PlayerProfile; returns its tickets and banked tickets.</summary>
		(long, long) UserTickets()
		{
			UserInfo user = Reply<UserInfo>(NetworkCommunication.Instance.GetUserInfo);
			return (user.currentCredit, user.bankCredit);
		}

		void Email(LOGIN_TYPE type, string password, Func<bool> done)
		{
			LoginManager.Instance.LoginUser(type, new EmailInfo { name = "Ann", lastName = "Lee", email = Mail, password = password });
			Assert.True(EngineLoop.RunUntil(done, 15));
		}

		/// <summary>Logs out as the account panel does.</summary>
		void LogOut()
		{
			NetworkCommunication.Instance.LogoutUser();
			// LogoutUser tells the server, and ForceLogout takes the client back to the login
			// choice, which the wait then confirms.
			NetworkCommunication.Instance.ForceLogout(PANEL.LOGIN_CHOICE);
			Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.LOGIN_CHOICE), 10));
		}

		[Fact]
		public void GuestLoginKeepsTheSessionAndLoadsTheUserStartData()
		{
			Assert.NotEqual(string.Empty, NetworkID.AppID);
			Assert.NotEqual(string.Empty, NetworkID.AppToken);
			Guest();

			Assert.True(NetworkCommunication.Instance.registered);
			Assert.Equal(1, PlayerPrefs.GetInt("BigTimeGuestUser"));
			Assert.NotEqual(string.Empty, PlayerPrefs.GetString("BigTimeGuestID"));
			Assert.False(string.IsNullOrEmpty(PlayerProfile.Name));
			Assert.Equal(0, Tickets(PlayerProfile.DrawPoints));
			Assert.All(new[] { ExclusiveConstants.MINIGAME_SCORE_EVENT, ExclusiveConstants.MINIGAME_CHALLENGE, "rewards", "user_daily_deal", "AdMediation-WatchAVideo" },
				e => Assert.True(TicketEvent.Events.ContainsKey(e), e));
			Assert.False(string.IsNullOrEmpty(Pots.Instance.CurrentPot.PotId));
			Assert.True(Constants.TIME_TO_DRAW.timeLeftInSeconds > 0);
		}

		[Fact]
		public void EmailRegistrationAndLoginAndAWrongPasswordIsRefused()
		{
			Email(LOGIN_TYPE.REGISTER_EMAIL, "secret", () => Shown(PANEL.AGREEMENT));
			string user = NetworkID.UserID, token = NetworkID.UserAccessToken;
			Assert.NotEqual(string.Empty, user);
			Assert.Equal(Mail, PlayerPrefs.GetString("BigTimeEmail"));
			// The default of 1 makes a missing key fail, so the registration must have written 0.
			Assert.Equal(0, PlayerPrefs.GetInt("BigTimeGuestUser", 1));

			LogOut();
			Email(LOGIN_TYPE.EMAIL, "secret", () => Shown(PANEL.AGREEMENT));
			Assert.Equal(user, NetworkID.UserID);
			// Logging in again keeps the same user ID but yields a new access token.
			Assert.NotEqual(token, NetworkID.UserAccessToken);

			LogOut();
			Email(LOGIN_TYPE.EMAIL, "wrong", () => UnityEngine.Object.FindObjectOfType<SpecialPopup>() != null);
			Assert.Equal(string.Empty, NetworkID.UserID);
			new Device(TextWriter.Null).Execute("tap button1");
			Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.LOGIN_EMAIL), 10));
		}

		[Fact]
		public void AddedAndBankedTicketsShowInTheUserInfo()
		{
			Guest();
			Reply<string>(() => ScoreManager.Instance.AddCredit("Rewards", "rewards", 150));
			// Worked example: 150 tickets are added, then depositing 100 leaves (50, 100), and
			// withdrawing 100 restores (150, 0).
			Assert.Equal((150L, 0L), UserTickets());

			Assert.True(Reply<bool>(() => NetworkCommunication.Instance.DepositBank(Encryption.Encrypt(Key, Salt, 100))));
			Assert.Equal((50L, 100L), UserTickets());
			Assert.Equal(100, Tickets(PlayerProfile.BankTickets));

			Assert.True(Reply<bool>(() => NetworkCommunication.Instance.WithDrawBank(Encryption.Encrypt(Key, Salt, 100))));
			Assert.Equal((150L, 0L), UserTickets());
		}

		[Fact]
		public void TheDailyBonusIsGivenOnceADay()
		{
			Guest();
			DailyInfo info = JsonConvert.DeserializeObject<DailyInfo>(Reply<string>(NetworkCommunication.Instance.GetDailyBonus));
			Assert.Equal((50L, 1), (info.amount, info.multiplier));
			// A second request on the same day returns the plain string "DAILY_USED" instead of
			// the JSON bonus.
			Assert.Equal("DAILY_USED", Reply<string>(NetworkCommunication.Instance.GetDailyBonus));
			// Fetching the user info refreshes PlayerProfile, which then shows the daily bonus as
			// viewed.
			UserTickets();
			Assert.True(PlayerProfile.IsDailyViewed);
		}
	}
}
