using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
	public abstract class Scene : MonoBehaviour
	{
		protected PANEL _toPanel;
		public PANEL toPanel {
			get { return _toPanel; }
			set { _toPanel = value; }
		}

		// Game Events
		public delegate void OnRestart();
		public delegate void OnPause(bool isPause);
		public delegate void OnStartGame();
		public delegate void OnQuitGame();
		public delegate void OnLevelList();
		public delegate void OnRetryLevel();
		public delegate void OnNextLevel();
		public static event OnRestart onRestart;         // Event for when a player loses a life
		public static event OnPause onPause;             // Event when the game is to pause or unpause
		public static event OnStartGame onStartGame;     // Event when the player wants to start the game after viewing the pregame screen
		public static event OnQuitGame onQuitGame;       // Event when the player wants to leave the playing area
		public static event OnLevelList onLevelList;     // Event when the play wants to see the Level List from the pregame screen screen
		public static event OnRetryLevel onRetryLevel;   // Event when the player wants to retry a level from the intro screen
		public static event OnNextLevel onNextLevel;     // Event when the player wants to play the next level from the intro screen

		// Network Events
		// Some action around the Connection event are platform specific
		protected abstract void CheckConnection( bool isConnect, REST rest);
		protected abstract void OnLoginGameFinished();

		void OnEnable ()
		{
			NetworkCommunication.OnConnection += CheckConnection;
			NetworkCommunication.OnLoginGameFinished += OnLoginGameFinished;
		}
		
		void OnDisable ()
		{
			NetworkCommunication.OnConnection -= CheckConnection; 
			NetworkCommunication.OnLoginGameFinished -= OnLoginGameFinished;
		}

		public void GetAssetBundle(string data)
		{
		    NetworkCommunication.OnGetBundleVersion -= GetAssetBundle;

		    int curBundleVer = PlayerPrefs.GetInt("BigTimeBundleVersion", -1);

		    int nextBundlVer = System.Convert.ToInt32(data);

			if(curBundleVer != nextBundlVer)
			{
				curBundleVer = nextBundlVer;
				PlayerPrefs.SetInt("BigTimeBundleVersion", curBundleVer);
			}

			if(PlayerPrefs.GetInt("BigTimeBundleLoaded", 0) == 0)
			{
				NetworkCommunication.Instance.AssetBundleLoaded();
			}

			ForegroundManager.Instance.HideLoader();

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				if (PlatformPanelManager.Instance.currentScene == SCENE.INTRO) {
					PlatformPanelManager.Instance.LoadIntroAsset();
				}
            } else { 
				if (SceneManager.Instance.currentScene == SCENE.INTRO) {
					SceneManager.Instance.LoadIntroAsset();
				}
            }
        }

		public void VersionCheckComplete(string data)
		{
			NetworkCommunication.OnGetProductInfo -= ReceivedProductInfo;
			
			NetworkCommunication.OnGetBundleVersion += GetAssetBundle;
			
			NetworkCommunication.Instance.GetAssetBundle();
		}
		
		public void ReceivedProductInfo()
		{ 
			NetworkCommunication.OnGetProductInfo -= ReceivedProductInfo;
			
			NetworkCommunication.OnGetBundleVersion += GetAssetBundle;
			
			NetworkCommunication.Instance.GetAssetBundle();
		}

		public void CheckFirstTimeTutorial() {
			
			if (PlayerPrefs.GetInt("BigTimeFirstTimeTutorial", 0) == 1 || MiniGameProperties.Instance.PlatformTutorialDisabled()) {
				
				Constants.IS_FIRST_TIME_TUTORIAL = false;
                PanelManager.Instance.OpenPanel(PANEL.GAME_SELECTION);
            }else{


				Constants.IS_FIRST_TIME_TUTORIAL = true;
				PanelManager.Instance.OpenPanel(PANEL.FIRST_TUTORIAL);
			}
		}


		void OnDestroy(){
			CleanupEvents();
		}

		public void CleanupEvents()
		{
			NetworkCommunication.OnGetProductInfo -= ReceivedProductInfo;
			NetworkCommunication.OnCheckVersion -= VersionCheckComplete;
			NetworkCommunication.OnGetBundleVersion -= GetAssetBundle;
		}

		public void CallRestartGame()
		{
			if (onRestart != null)
			{
				onRestart();
			}
			if (onPause != null)
			{
				onPause(false);
			}
		}
		public void PauseGame()
		{
			if (onPause != null)
			{
				onPause(true);
			}
		}
		public void ResumeGame()
		{
			if (onPause != null)
			{
				onPause(false);
			}
		}
		public void CallStartGame()
		{
			if (onStartGame != null)
			{
				onStartGame();
			}
		}
		public void CallQuitGame()
		{
			if (onQuitGame != null)
			{
				onQuitGame();
			}
		}
		public void CallRetryLevel()
		{
			if (onRetryLevel != null)
			{
				onRetryLevel();
			}
		}
		public void CallLevelScreen()
		{
			if (onLevelList != null)
			{
				onLevelList();
			}
		}
		public void CallNextLevel()
		{
			if (onNextLevel != null)
			{
				onNextLevel();
			}
		}

		void Update()
		{
			if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene != SCENE.GAME) ||
				(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene != SCENE.GAME)) {

				if (PanelManager.Instance.type != PANEL.NONE) 
				{
					foreach (Touch touch in Input.touches) 
					{
						if (touch.phase == TouchPhase.Began) 
						{
							ForegroundManager.Instance.PlayTouchEffectAtPosition (touch.position);
						}
					}
				}
			}
		}

	}
}
