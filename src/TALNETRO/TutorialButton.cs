/*
 * Offers to replay a game's tutorial. It looks for a PlayGameButton among the children of its
 * parent, then of its grandparent, and asks for confirmation in a two-button popup.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace TALNETRO {
public class TutorialButton : MonoBehaviour {
	public void ClickButton() {
		PlayGameButton playButton = null;

		if(transform.parent!=null)
		{
			playButton = transform.parent.GetComponentInChildren<PlayGameButton>();
			if(playButton!=null)
			{
				ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG,"Play the tutorial again?","How to Play","Yes","No", delegate(string obj){
					// Stores 0 under the per-game tutorial key before starting the game. The game
					// then starts through PlayGameButton's own panel and scene checks, and an
					// analytics event records the language.
					PlayerPrefs.SetInt("BigTimeInGameTutorial"+PlatformPanelManager.Instance.gameInfo.IdAsString,0);
					playButton.ClickButton();
					Analytics.CustomEvent("Watched Tutorial Again", new Dictionary<string, object>{{"Language", LocalizationManager.Instance.LanguageCode}});					
				}, delegate(string obj){
				}, TextAnchor.UpperCenter);
			}
			else
			{
				// Fallback for when the parent holds no play button. If neither level has one, the
				// click does nothing.
				if(transform.parent.parent!=null)
				{
					playButton = transform.parent.parent.GetComponentInChildren<PlayGameButton>();
					if(playButton!=null)
					{
						ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG,"Play the tutorial again?","How to Play","Yes","No", delegate(string obj){
							PlayerPrefs.SetInt("BigTimeInGameTutorial"+PlatformPanelManager.Instance.gameInfo.IdAsString,0);
							playButton.ClickButton();
							Analytics.CustomEvent("Watched Tutorial Again", new Dictionary<string, object>{{"Language", LocalizationManager.Instance.LanguageCode}});					
						}, delegate(string obj){
						}, TextAnchor.UpperCenter);
					}
				}
			}
		}
	}
}
}
