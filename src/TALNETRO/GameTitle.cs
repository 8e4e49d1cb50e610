/*
 * Shows a title screen whose play button starts a game run. Awake fills any unassigned references
 * from children, and on a first play OnPanelReady keeps the loader up until a coroutine sees the
 * first-play flag cleared and loading finished. Clicking play closes the panel; the close callback
 * destroys it, restarts the game through the manager picked by the platform flag and shows the
 * challenge or tutorial bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TALNETRO
{
	public class GameTitle : Panel
	{	
		public GameObject page;
		public GameObject darkBackground;
		public Button playButton;

		void Awake()
		{
			if (page == null) {
				page = transform.Find ("Page1").gameObject;
			}
			// Child lookups only fill gaps left in the Inspector, and the background is hidden
			// only when found here, so an assigned one keeps its own active state.
			if (darkBackground == null) {
				darkBackground = transform.Find ("Background").gameObject;
				darkBackground.SetActive (false);
			}
			if (playButton == null) {
				playButton = GetComponentInChildren<Button> ();
			}

			page.SetActive (true);
		}

		void OnEnable() { OnEnabled(); }
		void OnDisable() { OnDisabled(); }

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.GAME_TITLE;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			InitiliazeTransition ();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady ();

			if (Constants.IS_FIRST_PLAY) {
				ForegroundManager.Instance.ShowLoader (true, false);
				StartCoroutine (WaitForUserGet ());
			} else {
				ForegroundManager.Instance.HideLoader ();
			}
		}

		IEnumerator WaitForUserGet()
		{
			// Polls once per frame; the loader is hidden only after both the first-play flag is
			// false and loading has stopped.
			while (Constants.IS_FIRST_PLAY || ForegroundManager.Instance.isLoading) {
				yield return new WaitForEndOfFrame ();
			}
			ForegroundManager.Instance.HideLoader ();
		}

		public override void AddListeners()
		{
			base.AddListeners ();
			playButton.onClick.AddListener (ClickPlay);
		}
		public override void RemoveListeners()
		{
			playButton.onClick.RemoveAllListeners ();
		}

		void ClickPlay()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound ();
			page.SetActive (false);
			PanelManager.Instance.CloseCurrentPanel (CleanUp);
		}

		void CleanUp()
		{
			// Destroy is deferred to the end of the frame, so the rest of this callback still
			// runs.
			Destroy (gameObject);
			Resources.UnloadUnusedAssets ();

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				PlatformPanelManager.Instance.Restart ();
			} else {
				SceneManager.Instance.Restart ();
			}

			ForegroundManager.Instance.ingameUI.gameObject.SetActive (false);

			// The same platform flag as the restart picks whose tutorial check chooses between
			// challenge and tutorial bar.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				if (!PlatformPanelManager.Instance.CheckTutorial ()) {
					PlatformPanelManager.Instance.ShowInGameChallenge ();
				} else {
					PlatformPanelManager.Instance.ShowInGameTutBar ();
				}
			}
			else
			{
				if (!SceneManager.Instance.CheckTutorial ()) {
					SceneManager.Instance.ShowInGameChallenge ();
				} else {
					SceneManager.Instance.ShowInGameTutBar ();
				}
			}
		}
	}
}
