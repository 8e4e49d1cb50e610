// The login jobs as a user runs them against the server stand-in: email sign-up and login, password reset, Facebook,
// guest upgrades, the terms, logout and reconnecting.
using Facebook.Unity;
using GameServerStandIn;
using TALNETRO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginTests
	{
		private const string Mail = "ann@example.com";

		/// <summary>Waits for the popup that shows the text, taps its first button and waits until the condition holds.</summary>
		private static void Popup(Flows f, string text, System.Func<bool> then)
		{
			f.Do(null, () => ForegroundManager.Instance.isPopupShow && f.Device.Screen().Contains(text));
			f.Do("tap button1", () => !ForegroundManager.Instance.isPopupShow && then());
		}

		/// <summary>Types each "field text" pair into the panel's input fields.</summary>
		private static void Fill(Flows f, params string[] fields)
		{
			foreach (string field in fields)
			{
				f.Do("type " + field);
			}
		}

		/// <summary>Back from the day's bonus, the lobby asks once to save to the media files: yes.</summary>
		private static void Lobby(Flows f)
		{
			f.TakeDailyBonus();
			Popup(f, "save to your media file", () => Flows.Shown(PANEL.GAME_SELECTION));
		}

		/// <summary>A guest in the lobby opens the account panel's register choice.</summary>
		private static string GuestToRegisterChoice(Flows f)
		{
			f.LoginAsGuest();
			Lobby(f);
			f.Do("tap settingsButton", () => Flows.Shown(PANEL.ACCOUNT));
			f.Do("tap registerButton", () => Flows.Shown(PANEL.REGISTER_CHOICE));
			return NetworkID.UserID;
		}

		/// <summary>Signs up by email from the login choice, up to the terms a new account is asked to accept.</summary>
		private static void SignUp(Flows f)
		{
			f.Do(null, () => Flows.Shown(PANEL.LOGIN_CHOICE), 60f);
			f.Do("tap registerEmailButton", () => Flows.Shown(PANEL.REGISTER_EMAIL));
			Fill(f, "firstName Ann", "lastName Lee", "email " + Mail, "password1 secret");
			f.Do("tap signupButton", () => Flows.Shown(PANEL.AGREEMENT));
		}

		/// <summary>Runs the job on a device whose Facebook app is signed in (the stand-in's local identity).</summary>
		private static void WithFacebook(System.Action<Flows> job)
		{
			string id = FB.LocalUserId, token = FB.LocalAccessToken;
			FB.LocalUserId = "fb-ann";
			FB.LocalAccessToken = "fb-token";
			try
			{
				using (var f = new Flows())
				{
					job(f);
				}
			}
			finally
			{
				FB.LocalUserId = id;
				FB.LocalAccessToken = token;
				FB.LogOut();
			}
		}

		[Fact]
		public void SignUpByEmailCreatesTheAccountAndAsksForTheTerms()
		{
			using (var f = new Flows())
			{
				SignUp(f);
				Assert.Equal((Mail, "Ann", false), (f.Me.Email, f.Me.Name, f.Me.PolicyAccepted));
				Assert.Equal(Mail, PlayerPrefs.GetString("BigTimeEmail"));
				Assert.Equal(0, PlayerPrefs.GetInt("BigTimeGuestUser", 1));
			}
		}

		[Fact]
		public void BirthDateAndTermsAcceptedOpenTheLobby()
		{
			using (var f = new Flows())
			{
				SignUp(f);
				foreach (string pick in new[] { "monthButton", "March", "dayButton", "05", "yearButton", "1990" })
				{
					f.Do("tap " + pick);
				}
				f.Do("tap continueButton", () => Flows.Shown(PANEL.FIRST_TUTORIAL));
				Assert.Equal(("1990-03-05", true), (f.Me.BirthDate, f.Me.PolicyAccepted));
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimePlayerHasAgreedToTerms"));
			}
		}

		[Fact]
		public void EmailLoginOpensTheLobbyAsTheAccount()
		{
			using (var f = new Flows())
			{
				// A long name, typed with two spaces, is cut to the first name and an initial on the strip.
				f.EmailAccount().Name = "Mary  Alexandrina Montgomery-Smithson";
				Player ann = f.LoginByEmail();
				Assert.Equal((ann.Id, ann.Token), (NetworkID.UserID, NetworkID.UserAccessToken));
				Assert.Equal((ann.Name, Mail), (PlayerProfile.Name, PlayerPrefs.GetString("BigTimeEmail")));
				Assert.Equal("Mary A.", ForegroundManager.Instance.stripPanel.Online.nameText.text);
				// The password is not kept as typed, and the next launch reads it back.
				Assert.NotEqual("secret", PlayerPrefs.GetString("BigTimePassword"));
				Assert.Equal("secret", new EmailInfo().password);
			}
		}

		/// <summary>The email-login panel checks the fields before it asks the server; a wrong password brings it back.</summary>
		[Fact]
		public void EmailLoginPanelRefusesBadFieldsAndAWrongPassword()
		{
			using (var f = new Flows())
			{
				f.EmailAccount();
				f.EmailAccount("ann@example"); // a malformed address the server would still sign in
				f.Do(null, () => Flows.Shown(PANEL.LOGIN_CHOICE), 60f);
				f.Do("tap loginEmailButton", () => Flows.Shown(PANEL.LOGIN_EMAIL));
				var cases = new[]
				{
					new[] { "", "secret", "valid email" }, new[] { "ann@example", "secret", "valid email" },
					new[] { Mail, "", "valid email" }, new[] { Mail, "se", "at least 3 character" }
				};
				foreach (string[] c in cases)
				{
					Fill(f, "email " + c[0], "password " + c[1]);
					f.Do("tap loginButton");
					Popup(f, c[2], () => Flows.Shown(PANEL.LOGIN_EMAIL));
				}
				Assert.All(f.Server.State.Players.Values, p => Assert.Null(p.Token));

				Fill(f, "password wrong");
				f.Do("tap loginButton");
				Popup(f, "check your email and password", () => Flows.Shown(PANEL.LOGIN_EMAIL));
				Assert.Equal(string.Empty, NetworkID.UserID);
			}
		}

		[Fact]
		public void ForgottenPasswordIsResetForAKnownEmailOnly()
		{
			using (var f = new Flows())
			{
				f.EmailAccount();
				f.Do(null, () => Flows.Shown(PANEL.LOGIN_CHOICE), 60f);
				f.Do("tap loginEmailButton", () => Flows.Shown(PANEL.LOGIN_EMAIL));
				f.Do("tap forgotButton", () => Flows.Shown(PANEL.FORGOT));
				Fill(f, "email bob@example.com");
				f.Do("tap submitButton");
				Popup(f, "No account uses this email", () => Flows.Shown(PANEL.FORGOT));
				Fill(f, "email " + Mail);
				f.Do("tap submitButton");
				Popup(f, "We sent you an email", () => Flows.Shown(PANEL.LOGIN_EMAIL));
			}
		}

		[Fact]
		public void FacebookLoginSignsInTheDevicesFacebookUser()
		{
			WithFacebook(f =>
			{
				f.Do(null, () => Flows.Shown(PANEL.LOGIN_CHOICE), 60f);
				f.Do("tap FacebookButton", () => Flows.Shown(PANEL.AGREEMENT));
				Assert.Equal("fb-ann", f.Me.FbId);
				Assert.Equal(1, PlayerPrefs.GetInt("BigTimeFacebookUser"));
			});
		}

		[Fact]
		public void GuestUpgradesToFacebookAndKeepsTheAccount()
		{
			WithFacebook(f =>
			{
				string guest = GuestToRegisterChoice(f);
				f.Do("tap loginFacebookButton", () => PlayerPrefs.GetInt("BigTimeFacebookUser") == 1 && Flows.Shown(PANEL.AGREEMENT));
				Assert.Equal((guest, "fb-ann", null), (NetworkID.UserID, f.Me.FbId, f.Me.GuestId));
				Assert.Equal(0, PlayerPrefs.GetInt("BigTimeGuestUser"));
			});
		}

		[Fact]
		public void EmailUserConnectsFacebookFromFreeStuff()
		{
			WithFacebook(f =>
			{
				Player ann = f.LoginByEmail();
				Lobby(f);
				f.Do("tap freeButton", () => Flows.Shown(PANEL.FREE_STUFF));
				f.Do("tap CONNECT_FB", () => PlayerPrefs.GetInt("BigTimeFacebookUser") == 1);
				Assert.Equal((ann.Id, "fb-ann"), (NetworkID.UserID, ann.FbId));
				Assert.Equal(string.Empty, PlayerPrefs.GetString("BigTimeEmail"));
			});
		}

		[Fact]
		public void GuestUpgradesToEmailAndKeepsTheAccount()
		{
			using (var f = new Flows())
			{
				string guest = GuestToRegisterChoice(f);
				f.Do("tap registerEmailButton", () => Flows.Shown(PANEL.GUEST_REGISTER_EMAIL));
				Fill(f, "firstName Ann", "lastName Lee", "email " + Mail, "password1 secret");
				f.Do("tap signupButton", () => Flows.Shown(PANEL.AGREEMENT));
				Assert.Equal((guest, Mail, null), (NetworkID.UserID, f.Me.Email, f.Me.GuestId));
				Assert.Equal((0, Mail), (PlayerPrefs.GetInt("BigTimeGuestUser"), PlayerPrefs.GetString("BigTimeEmail")));
			}
		}

		[Fact]
		public void LogoutEndsTheSessionAndOffersTheLoginChoice()
		{
			using (var f = new Flows())
			{
				f.LoginAsGuest();
				Lobby(f);
				Player me = f.Me;
				f.Do("tap settingsButton", () => Flows.Shown(PANEL.ACCOUNT));
				f.Do("tap logoutButton", () => Flows.Shown(PANEL.LOGIN_CHOICE) && me.Token == null);
				Assert.False(NetworkCommunication.Instance.registered);
				Assert.Equal(string.Empty, PlayerPrefs.GetString("BigTimeGuestID"));
			}
		}

		/// <summary>
		/// The phone loses its network in the lobby: the strip shows its no-connection alert and locks the tickets, and the
		/// lobby's next check once the network is back clears them. A guest who earned tickets launches the app again offline:
		/// the lobby shows the strip's cached tickets under the offline strip; with the network back, a tap on the offline strip
		/// brings the lobby online with the server's tickets.
		/// </summary>
		[Fact]
		public void LobbyShowsTheLostConnectionAndRecoversWhenTheNetworkIsBack()
		{
			using (var f = new Flows())
			{
				f.LoginAsGuest();
				Lobby(f);
				StripPanel strip = ForegroundManager.Instance.stripPanel;
				f.Do("network off");
				f.Do("background");
				f.Do("foreground", () => strip.Online.noConnectionAlert1.activeInHierarchy && strip.Online.ticketLock.activeInHierarchy);
				f.Do("network on", () => !strip.Online.noConnectionAlert1.activeInHierarchy && !strip.Online.ticketLock.activeInHierarchy);
				Assert.Equal("50", strip.Online.ticketSize.text);

				// A new app process on the same data folder (no user data loaded yet), the phone offline.
				EngineLoop.Reset();
				Constants.IS_FIRST_PLAY = true;
				f.Do("network off");
				Start.FirstScene.Launch();
				strip = ForegroundManager.Instance.stripPanel;
				f.Do(null, () => Flows.Shown(PANEL.GAME_SELECTION) && f.Device.Screen().Contains("strip offline, tickets held 50"), 60f);

				// Meanwhile the account earned 30 tickets on another device.
				f.Me.Credit = 80;
				f.Me.LastUpdate = System.DateTime.UtcNow.AddMinutes(1);
				f.Do("network on");
				f.Do("tap StripBtnOffline", () => f.Device.Screen().Contains("strip tickets 80") && !ForegroundManager.Instance.isLoading);
			}
		}
	}
}
