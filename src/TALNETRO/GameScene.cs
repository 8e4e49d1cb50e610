/*
 * Builds the running game scene: Awake finds the MidgroundCanvas, its Gameover panel and device
 * panel, and sets ambient light per game. The Start coroutine then loads assets in a fixed order:
 * help text, finger tutorial, challenge bar and tutorial bar for non-slot games, then the game
 * level, and for non-slot games the game title and the Gameover title. Each bundle load repeats
 * until AssetBundleManager.LoadedObject is non-null, and that shared value is read right after, so
 * loads must not overlap. Finally it hides the loader and destroys the background. The tutorial
 * and challenge methods rely on objects Start creates.
 */
using UnityEngine;
using System.Collections;

namespace TALNETRO
{
	public class GameScene : Scene 
	{
		#region Components
		//----------------------------------------------------------------------
		private GameObject 			_background;
		/// <summary>
		/// Found by name in Awake; Start waits for it and parents the challenge and tutorial bars
		/// to it.
		/// </summary>
		private GameObject 			_middleCanvas;
		private TalnetroDevicePanel		_middleCanvasPanel;
		private GameObject 			_game;
		private GameObject 			_gameLevel;
		private GameObject 			_gameTitle;
		private GameObject 			_title;
		private Gameover	 		_gameover;

		private FingerTutorial		_fingerTutorial;
		private InGameChallenge		_ingameChallenge;
		private InGameTutorialBar	_ingameTutorialBar;
		/// <summary>
		/// Stays empty for slot games and until Start has read the Help bundle.
		/// </summary>
		private string 				_helpText = string.Empty;

		public Gameover gameoverPanel
		{ 
			get { return _gameover; }
		}

		public string helpData
		{ 
			get { return _helpText; }
		}

		/// <summary>
		/// Returns 0 when no finger tutorial was created, which covers slot games and the case
		/// where CheckTutorial failed in Start.
		/// </summary>
		public int maxHelpStep
		{
			get
			{
				if (_fingerTutorial != null)
				{
					return _fingerTutorial.MaxStep;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// False while no finger tutorial exists, for the same reasons as maxHelpStep.
		/// </summary>
		public bool IsTutorialReady
		{
			get
			{
				if (_fingerTutorial != null)
				{
					return _fingerTutorial.IsReady;
				}
				else
				{
					return false;
				}
			}
		}

		//----------------------------------------------------------------------
		#endregion

		#region Function
		//----------------------------------------------------------------------
		public void ShowTutorialAtLocation(Vector3 viewPort, int step = 0)
		{
			// _fingerTutorial is only instantiated by Start for non-slot games when CheckTutorial
			// passed, so this call depends on that same state.
			if (SceneManager.Instance.CheckTutorial())
			{
				_fingerTutorial.FadeInWithLocation(viewPort, step);
			}
		}

		public void ShowTutorial(int step = 0)
		{
			if (SceneManager.Instance.CheckTutorial())
			{
				_fingerTutorial.FadeIn(step);
			}
		}

		public void ShowChallenge()
		{
			// _ingameChallenge is only set for non-slot games once Start has reached the bar
			// creation step.
			_ingameChallenge.Show();
		}

		public void ShowTutorialBar()
		{
			_ingameTutorialBar.Show();
		}

		protected override void CheckConnection(bool isConnect, REST rest)
		{
			ForegroundManager.Instance.UpdateConnection(isConnect);
			if (PanelManager.Instance.type != PANEL.NONE) PanelManager.Instance.currentPanel.isConnect = isConnect;
		}

		protected override void OnLoginGameFinished()
		{
			// Only acts while the game-over panel is shown; it casts currentPanel to Gameover, so
			// the open panel is expected to be that Gameover.
			if (_gameover.gameObject.activeSelf)
			{
				if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty)
				{
					// Stays 0 when no end score string is stored, so an empty score is submitted
					// as zero.
					long playerScoreAmount = 0;

					if (SceneManager.Instance.EndScore != null && SceneManager.Instance.EndScore != string.Empty)
					{
						// EndScore is kept encrypted; it is decrypted to a long just before
						// submission.
						playerScoreAmount = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", SceneManager.Instance.EndScore);
					}

					// The score goes to the leaderboard under the current game's id, and then the
					// panel refreshes its best score.
					NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, playerScoreAmount);
					((Gameover)PanelManager.Instance.currentPanel).UpdateBestScore();
				}
				else
				{
					((Gameover)PanelManager.Instance.currentPanel).OnLeaderFailed();
				}
			}

			// The loader is hidden whether or not a score was sent.
			ForegroundManager.Instance.HideLoader();
		}
		//----------------------------------------------------------------------
		#endregion

		#region Unity Function
		//----------------------------------------------------------------------
		void Awake()
		{
			if (_middleCanvas == null)
			{
				_middleCanvas = GameObject.Find("MidgroundCanvas");

				if (_middleCanvas != null)
				{
					// GetComponentsInChildren with true also returns inactive Gameover objects;
					// indexing [0] expects at least one.
					_gameover = _middleCanvas.GetComponentsInChildren<Gameover>(true)[0];

					_middleCanvasPanel = _middleCanvas.GetComponentInChildren<TalnetroDevicePanel>();

					// The second lookup under the device panel only runs if the first left
					// _gameover null.
					if (_middleCanvasPanel != null && _gameover == null)
					{
						_gameover = _middleCanvasPanel.GetComponentsInChildren<Gameover>(true)[0];
					}
				}

				if (Constants.AD_LISTS == null)
				{
					// Ensures AD_LISTS is never null for later readers, using an empty list built
					// from three nulls.
					Constants.AD_LISTS = new AdShowList(null, null, null);
				}
			}

			if (_background == null)
			{
				_background = GameObject.Find("BackgroundGameScene");
			}

			// BeamingBoxes uses 212/255 (about 0.83) ambient light; every other game uses 21/255
			// (about 0.082).
			if (SceneManager.Instance.gameInfo.Id == GameId.BeamingBoxes)
			{
				var ambientLevel = 212f / 255f;
				RenderSettings.ambientLight = new Color(ambientLevel, ambientLevel, ambientLevel);
			}
			else
			{
				var ambientLevel = 21f / 255f;
				RenderSettings.ambientLight = new Color(ambientLevel, ambientLevel, ambientLevel);
			}
		}

		IEnumerator Start()
		{
			// Waits frame by frame until Awake has found both the canvas and the device panel.
			while (_middleCanvas == null || _middleCanvasPanel == null)
			{
				yield return new WaitForEndOfFrame();
			}

			var isSlot = SceneManager.Instance.gameInfo.IsSlot;

			if (isSlot == false)
			{
				yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<TextAsset>("Help"));

				// The load is repeated until the shared LoadedObject holds a value, which is then
				// cast to the Help TextAsset.
				while (AssetBundleManager.LoadedObject == null)
				{
					yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<TextAsset>("Help"));
				}

				var help = (TextAsset)AssetBundleManager.LoadedObject;
				_helpText = help.text;

				var bTutorial = SceneManager.Instance.CheckTutorial();

				if (bTutorial)
				{
					var tutorialGo = Resources.Load<GameObject>("TALNETRO/UI/FingerTutorial");
					var tutorialGoInst = GameObject.Instantiate(tutorialGo);
					tutorialGoInst.transform.SetParent(_middleCanvasPanel.transform);
					tutorialGoInst.transform.localPosition = Vector3.zero;
					tutorialGoInst.transform.localScale = Vector3.one;

					var rect = _middleCanvasPanel.transform.GetComponent<RectTransform>();
					var tutorialRect = tutorialGoInst.GetComponent<RectTransform>();
					// Keeps the tutorial's own width but stretches its height to the device
					// panel's rect height.
					tutorialRect.sizeDelta = new Vector2(tutorialRect.sizeDelta.x, rect.rect.height);

					_fingerTutorial = tutorialGoInst.GetComponent<FingerTutorial>();
				}
			}

			if (SceneManager.Instance.currentAssetBundle != null)
			{
				// AudioManager takes the scene's current asset bundle only when one is loaded.
				AudioManager.Instance.bundle = SceneManager.Instance.currentAssetBundle;
			}

			if (isSlot == false)
			{
				var challengeGo = Resources.Load<GameObject>("TALNETRO/UI/ChallengeBar");
				var challengeGoInst = Instantiate(challengeGo);
				challengeGoInst.transform.SetParent(_middleCanvas.transform);
				challengeGoInst.transform.localPosition = Vector3.zero;
				challengeGoInst.transform.localScale = Vector3.one;
				_ingameChallenge = challengeGoInst.GetComponent<InGameChallenge>();

				var tutorialBarGo = Resources.Load<GameObject>("TALNETRO/UI/TutorialBar");
				var tutorialBarGoInst = Instantiate(tutorialBarGo);
				tutorialBarGoInst.transform.SetParent(_middleCanvas.transform);
				tutorialBarGoInst.transform.localPosition = Vector3.zero;
				tutorialBarGoInst.transform.localScale = Vector3.one;
				_ingameTutorialBar = tutorialBarGoInst.GetComponent<InGameTutorialBar>();
			}

			yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("GameLevel"));
			// Same retry pattern as the Help load, this time for the GameLevel prefab.
			while (AssetBundleManager.LoadedObject == null)
			{
				yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("GameLevel"));
			}

			yield return new WaitForSeconds(1f);

			// LoadedObject is read after the one-second wait, so it must still hold the GameLevel
			// prefab at this point.
			_gameLevel = Instantiate((GameObject)AssetBundleManager.LoadedObject) as GameObject;
			_gameLevel.name = "GameLevel";
			// Each instantiated level gets a GameCameraAdjuster added here.
			_gameLevel.AddComponent<GameCameraAdjuster>();

			if (isSlot == false)
			{
				yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("GameTitle"));
				while (AssetBundleManager.LoadedObject == null)
				{
					yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("GameTitle"));
				}

				_gameTitle = Instantiate((GameObject)AssetBundleManager.LoadedObject) as GameObject;
				_gameTitle.name = "GameTitle";
				_gameTitle.transform.SetParent(_middleCanvasPanel.transform);
				_gameTitle.AddComponent<GameTitle>();
				_gameTitle.transform.localPosition = Vector3.zero;
				_gameTitle.transform.localRotation = Quaternion.identity;
				_gameTitle.transform.localScale = Vector3.one;

				yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("Title"));
				while (AssetBundleManager.LoadedObject == null)
				{
					yield return StartCoroutine(SceneManager.Instance.LoadBundleWithCache<GameObject>("Title"));
				}

				_title = Instantiate((GameObject)AssetBundleManager.LoadedObject) as GameObject;
				_title.name = "Title";
				// The Title object is placed inside the Gameover header, so _gameover must have
				// been found in Awake.
				_title.transform.SetParent(_gameover.header);
				_title.transform.localPosition = Vector3.zero;
				_title.transform.localRotation = Quaternion.identity;
				_title.transform.localScale = Vector3.one;

				// The panel manager re-checks its panels after the title objects exist and before
				// GAME_TITLE is opened.
				PanelManager.Instance.CheckPanelAgain();
				PanelManager.Instance.OpenPanel(PANEL.GAME_TITLE);
			}

			// Resetting GameIsAlreadyOver, hiding the loader and destroying the background all run
			// for both slot and non-slot games.
			SceneManager.Instance.GameIsAlreadyOver = false;
			ForegroundManager.Instance.HideLoader();
			Destroy(_background);
		}

		void Update()
		{
			// Touch effects play only when no loader is showing and a panel is open; every touch
			// that began this frame gets one at its screen position.
			if (ForegroundManager.Instance.isLoading == false && PanelManager.Instance.type != PANEL.NONE)
			{
				var touches = Input.touches;

				for (int i = 0; i < touches.Length; ++i)
				{
					if (touches[i].phase == TouchPhase.Began)
					{
						ForegroundManager.Instance.PlayTouchEffectAtPosition(touches[i].position);
					}
				}
			}
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
