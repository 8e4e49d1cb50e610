// The localized text of the popups and panels, through the language files of src/Resources/localization.
using System;
using System.Collections.Generic;
using TALNETRO;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Both tests start from World.Fresh and call EngineLoop.Reset(true) in a finally block, so a
	/// failed assert still leaves a clean engine for the next test.
	/// </summary>
	public class LocalizationTests
	{
		/// <summary>Inits the dialog with the values its caller passes to ForegroundManager.OpenPopupSpecial.</summary>
		private static DialogInfo Dialog(string key, long[] numbers, params string[] strings)
		{
			DialogInfo info = Constants.GetSpecialInfo(key);
			// The strings go in first and the numbers second, each copied into a new list; the
			// numbers choose plural forms, while the strings fill the placeholders.
			info.Init(new List<string>(strings), new List<long>(numbers));
			return info;
		}

		[Fact]
		public void PopupDialogsJoinNumberAndFillTheirKeysFromTheCallersValues()
		{
			World.Fresh();
			try
			{
				// Account.OnClickEnter: two keys joined by "+", the second takes all three values.
				DialogInfo welcome = Dialog("ref_welcome", new long[] { 2500 }, "<color=#ffcc00>", Conversion.AddCommas(2500), "</color>");
				// The three strings wrap the count: the opening color tag, "2,500", then the
				// closing tag.
				Assert.Equal(" Enter a friend's referral code and get <color=#ffcc00>2,500 tickets</color>!", welcome.NewBody[0]);
				Assert.Equal("Welcome!", welcome.NewSubject);
				Assert.Equal(new[] { "OK", "Cancel" }, welcome.NewButtons);

				// AdMediator / FreeButton and EmailRegister: a "_" key takes the plural form of its line's number.
				Assert.Equal("You earned 1 ticket!", Dialog("watched_video", new long[] { 1 }, "1").NewBody[0]);
				// The number, not the string, picks the form: 1 gives "ticket" and 1500 gives
				// "tickets".
				Assert.Equal("You earned 1,500 tickets!", Dialog("watched_video", new long[] { 1500 }, "1,500").NewBody[0]);
				Assert.Equal("Your password needs at least 3 characters.", Dialog("email_password_invalid", new long[] { 3 }, "3").NewBody[0]);

				// StripPanel.ShowReferralTicket: a line without {0} leaves the values to the next line.
				DialogInfo bonus = Dialog("ref_bonus", new long[] { 1500 }, "1,500", "3");
				// The first line takes no value, so "1,500" fills the second line; the extra "3"
				// shows up in neither line.
				Assert.Equal(new[] { "A friend joined with your code!", "You earned 1,500 tickets." }, bonus.NewBody);
			}
			finally
			{
				EngineLoop.Reset(true);
			}
		}

		/// <summary>
		/// Passing false to SetParent keeps the child's local layout under the panel. The Text is
		/// returned so that its text can be asserted later.
		/// </summary>
		private static Text Localized(Transform panel, string name, string key)
		{
			GameObject go = new GameObject(name, typeof(RectTransform), typeof(Text), typeof(LocalizedTextUI));
			go.transform.SetParent(panel, false);
			go.GetComponent<LocalizedTextUI>().Key = key;
			return go.GetComponent<Text>();
		}

		[Fact]
		public void WinnerPageTakesPluralFormsAndFollowsAChangeOfLanguage()
		{
			World.Fresh();
			// Both are declared outside the scene callback so that the callback can assign them.
			WinnerPanel panel = null;
			MeshRenderer flag = null;
			try
			{
				SceneManager.Register("Winner", () =>
				{
					GameObject go = new GameObject("WinnerPanel", typeof(RectTransform), typeof(WinnerPanel));
					// The panel stays inactive until the winner is set and localization is
					// initialized, and is turned on further down.
					go.SetActive(false);
					panel = go.GetComponent<WinnerPanel>();
					panel.like = Localized(go.transform, "like", "TALNETRO.Main.WINNER.Likes");
					panel.ticketEntered = Localized(go.transform, "ticketEntered", "TALNETRO.Main.WINNER.Tickets");
					// With an empty key, the asserted time text comes from the draw time of 15
					// days ago, shown as "2 weeks ago".
					panel.time = Localized(go.transform, "time", string.Empty);
					flag = new GameObject("flag", typeof(MeshRenderer), typeof(LocalizedTexture)).GetComponent<MeshRenderer>();
					flag.sharedMaterial = Resources.Load<Material>("flag");
					flag.GetComponent<LocalizedTexture>().Key = "flag";
				});
				SceneManager.LoadScene("Winner");
				Texture2D picture = new Texture2D(400, 600);
				// NumLikes 1 gives the singular "like", and 1234567 tickets is shown as
				// "1,234,567".
				Constants.CURRENT_TALNETRO = new Winner
				{
					NumLikes = 1, Tickets = 1234567, Prize = 1000, Blurb = string.Empty, DrawTime = DateTime.UtcNow.AddDays(-15),
					Picture = Sprite.Create(picture, new Rect(0, 0, 400, 600), Vector2.zero)
				};
				LocalizationManager.Instance.Initialize();
				panel.gameObject.SetActive(true);
				// One frame lets the newly active panel fill its texts.
				EngineLoop.Step();
				Assert.Equal(new[] { "1 like", "1,234,567 tickets entered", "2 weeks ago" }, new[] { panel.like.text, panel.ticketEntered.text, panel.time.text });
				// Reading material rather than sharedMaterial gives this renderer its own
				// material, whose texture the language change is expected to replace.
				Texture englishFlag = flag.material.mainTexture;
				Assert.NotNull(englishFlag);

				// LanguagePanel's language button.
				LocalizationManager.Instance.ChangeLanguage("es");
				// No frame is stepped here, so the texts must change during the ChangeLanguage
				// call itself.
				Assert.Equal(new[] { "1 me gusta", "1,234,567 boletos jugados", "Hace 2 semanas" }, new[] { panel.like.text, panel.ticketEntered.text, panel.time.text });
				Assert.Equal("es", PlayerPrefs.GetString("BigTimeCurrentLanguageCode"));
				Assert.NotSame(englishFlag, flag.material.mainTexture);
			}
			finally
			{
				// The winner is a shared static, so it is cleared to keep it from leaking into
				// other tests.
				Constants.CURRENT_TALNETRO = null;
				EngineLoop.Reset(true);
			}
		}
	}
}
