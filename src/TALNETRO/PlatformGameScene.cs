/*
 * Manages the scene in which a mini game runs. Awake finds the midground canvas, the game-over
 * panel, the foreground fade objects and the background by name, and the Start coroutine waits for
 * the canvas references before loading help text. StartPlaying then clears the fade, builds the
 * finger tutorial, challenge bar and tutorial bar from Resources the first time, starts the game
 * on the single game platform and destroys the background. Other code drives the tutorial,
 * challenge and bars through the Show methods and properties. When a login finishes while the
 * game-over panel is active, the score is posted and the best score or a leaderboard failure is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace TALNETRO
{
	public class PlatformGameScene : Scene 
	{
		private GameObject _background;
		private GameObject _middleCanvas;
		private TalnetroDevicePanel _middleCanvasPanel;
		private Gameover _gameover;

		/// <summary>
		/// Created only in StartPlaying, on the single game platform and when the tutorial check
		/// passes; the tutorial properties below return defaults until then.
		/// </summary>
		private FingerTutorial _fingerTutorial;
		private InGameChallenge _ingameChallenge;
		private InGameTutorialBar _ingameTutorialBar;

        private GameObject _foregroundFadePanel;
        private GameObject _foregroundFade;
        /// <summary>
        /// Default darkening alpha for the foreground fade, restored on disable and used when
        /// ShowForegroundFade gets no argument.
        /// </summary>
        private const float _foregroundDefaultAlpha = 0.8f;

		/// <summary>
		/// Filled from the Help text asset in Start for non-slot games and again in StartPlaying;
		/// empty until then.
		/// </summary>
		private string _helpText = string.Empty;
        public Gameover gameoverPanel
        {
            get {
                return _gameover;
            }
        }

		public string helpData
		{
			get {
				return _helpText;
			}
		}

		/// <summary>
		/// Returns 0 until the finger tutorial exists.
		/// </summary>
		public int maxHelpStep 
		{
			get {
				if (_fingerTutorial != null) {
					return _fingerTutorial.MaxStep;
				} else {
					return 0;
				}
			}
		}
		public bool IsTutorialReady 
		{
			get {
				if (_fingerTutorial != null) {
					return _fingerTutorial.IsReady;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Uses the same condition as the tutorial creation in StartPlaying, so StartPlaying must
		/// have run first.
		/// </summary>
		public void ShowTutorialAtLocation (Vector3 viewPort, int step = 0)
		{
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.CheckTutorial()) 
			{
				_fingerTutorial.FadeInWithLocation (viewPort, step);
			}
		}

		public void ShowTutorial (int step = 0)
		{
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.CheckTutorial()) 
			{
				_fingerTutorial.FadeIn (step);
			}
		}

		/// <summary>
		/// _ingameChallenge and _ingameTutorialBar are created in StartPlaying, which must have run
		/// before this and ShowTutorialBar are called.
		/// </summary>
		public void ShowChallenge ()
		{
			_ingameChallenge.Show ();
		}

		public void ShowTutorialBar ()
		{
			_ingameTutorialBar.Show ();
		}

		/// <summary>
		/// Updates the foreground connection indicator and forwards the flag to an open panel; no
		/// popup or logout happens in this scene.
		/// </summary>
		protected override void CheckConnection (bool isConnect, REST rest)
		{
			ForegroundManager.Instance.UpdateConnection (isConnect);

			if (PanelManager.Instance.type != PANEL.NONE)
				PanelManager.Instance.currentPanel.isConnect = isConnect;
		}

		protected override void OnLoginGameFinished ()
		{
		    // Acts only when the game-over panel is active, and the current panel is then cast to
		    // Gameover, so it must be that panel.
		    if (_gameover.gameObject.activeSelf)
            {
                if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty)
                {

                    long score = 0;
                    // On the single game platform the end score is decrypted, staying 0 when
                    // EndScore is null or empty, and sent to the leaderboard under the current
                    // game's id.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {

                        if (!(string.IsNullOrEmpty(PlatformPanelManager.Instance.EndScore)))
                            score = Encryption.DecryptLong("ENCRYPTION_DATA_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER", PlatformPanelManager.Instance.EndScore);

                        NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString,
                            score);
                    }

                    ((Gameover) PanelManager.Instance.currentPanel).UpdateBestScore();
                }
                else
                {
                    ((Gameover) PanelManager.Instance.currentPanel).OnLeaderFailed();
                }
            }

		    // The loader is hidden whether or not the game-over panel was active.
		    ForegroundManager.Instance.HideLoader ();
        }

		void Awake ()
		{
			if (_middleCanvas == null) 
			{
				_middleCanvas = GameObject.Find("MidgroundCanvas");

				if (_middleCanvas != null) 
				{
					// The game-over panel is looked up including inactive objects.
					_gameover = _middleCanvas.GetComponentsInChildren<Gameover>(true)[0];
					_middleCanvasPanel = _middleCanvas.GetComponentInChildren<TalnetroDevicePanel>();

					if (_middleCanvasPanel != null)
					{
						if (_gameover == null)
							_gameover = _middleCanvasPanel.GetComponentsInChildren<Gameover>(true)[0];
					}

				}

				// A default AdShowList with null arguments is created only when none exists yet.
				if (Constants.AD_LISTS == null)
				{
					Constants.AD_LISTS = new AdShowList(null, null, null);
				}
			}

            if (_foregroundFadePanel == null) {
                _foregroundFadePanel = GameObject.Find("MiniGameForegroundPanel");
            }
            if (_foregroundFade == null) {
                _foregroundFade = GameObject.Find("GameForegroundFade");
                if (_foregroundFade != null) {
                    // FadeIn is started with 0.75 as soon as the fade object is found.
                    _foregroundFade.GetComponent<GameFadeAnimation>().FadeIn(0.75f, false);
                }
            }
			if (_background == null) 
			{
				_background = GameObject.Find("BackgroundGameScene");
			}

			// Ambient light is set to a neutral grey with equal RGB channels.
			float osColor = 0.83137256f;

			RenderSettings.ambientLight = new Color (osColor, osColor, osColor);

		}

        void OnDisable()
        {
            // Removes the handlers that Scene.OnEnable added and resets the fade to the default
            // alpha.
            NetworkCommunication.OnConnection -= CheckConnection;
            NetworkCommunication.OnLoginGameFinished -= OnLoginGameFinished;
            ShowForegroundFade(_foregroundDefaultAlpha);
        }

        IEnumerator Start()
        {	
			// Checked at the end of each frame; both references are only assigned in Awake.
			while (_middleCanvas == null || _middleCanvasPanel == null)
			{
				yield return new WaitForEndOfFrame();
			}

			bool isSlot = false;
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM) 
			{
				isSlot = PlatformPanelManager.Instance.gameInfo.IsSlot;
			} 
			// Slot games skip the help text here, while StartPlaying loads it regardless.
			if (!isSlot)
			{
				TextAsset helpFile = Resources.Load<TextAsset>("Help");
				_helpText = helpFile.text;
			}
		}

		public void StartPlaying () 
		{	
            // Alpha 0 clears the darkening overlay; Update deactivates the panel once the fade
            // reports hidden.
            ShowForegroundFade(0f);

			TextAsset helpFile = Resources.Load<TextAsset>("Help");
			_helpText = helpFile.text;

			// The tutorial is created once, parented to the device panel, and stretched to the
			// panel's height while keeping its prefab width.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.CheckTutorial() && _fingerTutorial == null) 
			{
				// Tutorial
				GameObject ingameTutorialPrefab = Resources.Load<GameObject>("TALNETRO/UI/FingerTutorial");
				GameObject tutorialObj = Instantiate (ingameTutorialPrefab);
				tutorialObj.transform.SetParent (_middleCanvasPanel.transform);
				tutorialObj.transform.localPosition = Vector3.zero;
				tutorialObj.transform.localScale = Vector3.one;
				
				RectTransform canvasRT = _middleCanvasPanel.transform.GetComponent<RectTransform>();
				RectTransform tutorialRT = tutorialObj.GetComponent<RectTransform>();
				tutorialRT.sizeDelta = new Vector2(tutorialRT.sizeDelta.x, canvasRT.rect.height);
				
				_fingerTutorial = tutorialObj.GetComponent<FingerTutorial>();
			}

            // AudioManager gets the current asset bundle only when one is loaded.
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentAssetBundle != null)
            {
                AudioManager.Instance.bundle = PlatformPanelManager.Instance.currentAssetBundle;
            }


			// The challenge bar and tutorial bar are each created once and parented to the
			// midground canvas rather than the device panel.
			if (_ingameChallenge == null)
			{
				// Ingame Challenge
				GameObject ingameChallengePrefab = Resources.Load<GameObject>("TALNETRO/UI/ChallengeBar");
				GameObject challengeObj = Instantiate (ingameChallengePrefab);
				challengeObj.transform.SetParent (_middleCanvas.transform);
				challengeObj.transform.localPosition = Vector3.zero;
				challengeObj.transform.localScale = Vector3.one;

				_ingameChallenge = challengeObj.GetComponent<InGameChallenge>();
			}

			if (_ingameTutorialBar == null)
			{
				// Ingame Tutorial Bar
				GameObject ingameTutorialbar = Resources.Load<GameObject>("TALNETRO/UI/TutorialBar");
				GameObject tutorialbarObj = Instantiate (ingameTutorialbar);
				tutorialbarObj.transform.SetParent (_middleCanvas.transform);
				tutorialbarObj.transform.localPosition = Vector3.zero;
				tutorialbarObj.transform.localScale = Vector3.one;

				_ingameTutorialBar = tutorialbarObj.GetComponent<InGameTutorialBar>();
			}

            PanelManager.Instance.CheckPanelAgain();
			
			// Runs after the prefabs are instantiated; the sequence ends with hiding the loader
			// and destroying the background found in Awake.
			Resources.UnloadUnusedAssets ();
			
			Singleton<ForegroundManager>.Instance.ingameUI.gameObject.SetActive (false);

			// single game platform
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM) 
			{
				PlatformPanelManager.Instance.StartGame ();
			}
			
			Singleton<ForegroundManager>.Instance.HideLoader ();
			
			Destroy (_background);
        }

        void Update()
        {
            // Touch effects play only while no loading is shown and a panel is open.
            if (!Singleton<ForegroundManager>.Instance.isLoading && PanelManager.Instance.type != PANEL.NONE)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        Singleton<ForegroundManager>.Instance.PlayTouchEffectAtPosition(touch.position);
                    }
                }
            }

            // After ShowForegroundFade(0) the panel stays active until the fade animation reports
            // hidden, and is then turned off here.
            if (_foregroundFade != null && _foregroundFadePanel != null && _foregroundFadePanel.activeSelf && _foregroundFade.GetComponent<GameFadeAnimation>().IsHidden()) {
                _foregroundFadePanel.SetActive(false);
            }
        }

		private GameObject StarBar;
		public void ShowStars(bool show)
		{
			// StarBar is found once by name and cached; the challenge stars are shown only when a
			// challenge is set.
			if (StarBar == null) {
				StarBar = GameObject.Find ("StarBar");
			}
			if (StarBar != null) {
				var starSprite = StarBar.GetComponentInChildren<ChallengeStarTitleSprite> ();
				if (starSprite != null) {
					if (PlatformPanelManager.Instance.isSetChallenge) {
						starSprite.ShowChallenge (PlatformPanelManager.Instance.gameInfo.Id);
					} 
				}
			}
		}
		public void ShowTitle(bool show)
		{
		}

        /// <summary>
        /// Reactivates the panel that Update may have turned off, then fades to the given alpha.
        /// </summary>
        public void ShowForegroundFade(float alphaValue = _foregroundDefaultAlpha) {
            if (_foregroundFadePanel != null) {
                _foregroundFadePanel.SetActive(true);
            }
            if (_foregroundFade != null) {
                _foregroundFade.GetComponent<GameFadeAnimation>().FadeIn(alphaValue, false);
            }
        }
    }
}
