/*
 * Starts the app from the intro scene: Start loads dialog data, initializes audio, records the
 * first login time in PlayerPrefs if it is missing or empty, restores the saved character and then
 * asks NetworkCommunication to check the connection. CheckConnection receives the result: when
 * online it logs in and, once login completes, subscribes to product info and requests it; when
 * offline it switches to the main scene only if the version check passes, through the platform
 * manager on the single-game platform or the scene manager otherwise.
 */
using System;
using UnityEngine;

namespace TALNETRO
{
	public class IntroScene : Scene
	{
		#region Function
		//----------------------------------------------------------------------
		protected override void CheckConnection(Boolean isConnect, REST rests)
		{
			if (isConnect)
			{
				LoginManager.Instance.LoginApp(() =>
				{
					NetworkCommunication.OnGetProductInfo		+= ReceivedProductInfo;
					NetworkCommunication.Instance.GetProductInfo();
				}
				, false);
			}
			else
			{
				var cheatResult = CheatCatchManager.Instance.HasGoodVersion();
				if (cheatResult)
				{
					if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
					{
						PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.NONE);
					}
					else
					{
						SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.NONE);
					}
				}
			}
		}

		protected override void OnLoginGameFinished()
		{

		}

		private void SetSavedCharacter()
		{
			// An absent key reads as empty and falls back to Frendal.
			var prefChar = PlayerPrefs.GetString("BigTimePlayerPreferredCharacter", String.Empty);

			if (prefChar == String.Empty)
			{
				PlayerProfile.currentCharacter = CHARACTER.Frendal;
			}
			else
			{
				try
				{
					var prefCharEnum = (CHARACTER)Enum.Parse(typeof(CHARACTER), prefChar);

					// Enum.Parse also accepts numbers and comma lists, so "99" parses to an
					// undefined value and, having no comma, falls back to Frendal, while a name or
					// a defined number is kept.
					var possibleSingleChar = (Enum.IsDefined(typeof(CHARACTER), prefCharEnum) || prefCharEnum.ToString().Contains(","));
					if (possibleSingleChar)
					{
						PlayerProfile.currentCharacter = prefCharEnum;
					}
					else
					{
						PlayerProfile.currentCharacter = CHARACTER.Frendal;
					}
				}
				catch (ArgumentException e)
				{
					// Any string Enum.Parse rejects also ends at Frendal, and the error is logged.
					PlayerProfile.currentCharacter = CHARACTER.Frendal;
					Debug.Log("e = " + e.Message + ", stack = " + e.StackTrace);
				}
			}

			// The tracker gets the chosen character's integer value.
			GamePlayTracker.Instance.CharacterID = (Int32)PlayerProfile.currentCharacter;
		}

		void Start()
		{
			// Load Data
			Constants.LoadDialogData();

			// Initialize the game audio controller
			AudioManager.Init("com.fenletra.daringdescent");

			// Set First Login Date
			if (!PlayerPrefs.HasKey("BigTimePlayerFirstLogInDate") ||
				PlayerPrefs.GetString("BigTimePlayerFirstLogInDate", string.Empty) == string.Empty)
			{
				// Stored as DateTime.UtcNow.ToString(), which formats with the current culture.
				PlayerPrefs.SetString("BigTimePlayerFirstLogInDate", DateTime.UtcNow.ToString());
			}

			SetSavedCharacter();

			NetworkCommunication.Instance.CheckConnection();
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
