/*
 * Acts as one bridge, kept across scene loads, that mini-game code calls to reach the platform
 * layer. It forwards game-over, highscore, tutorial and ticket-scoring requests to the
 * PlatformPanelManager, ScoreManager and GamePlayTracker singletons, and answers priority and
 * input-permission questions from their state. The lazy Instance property finds an existing
 * component or creates one on a new GameObject. SetDelegates chains the static events onto the
 * matching Scene events, so their handlers run when Scene raises its own. Each SetDelegates call
 * adds one more subscription per Scene event, and RemoveDelegates takes one away.
 */
using UnityEngine;
using TALNETRO.MiniGame;

namespace TALNETRO {
public class DraneVelConnector : MonoBehaviour
{
	private static DraneVelConnector instance;

	public static DraneVelConnector Instance { 
		get 
		{
			if (instance == null) 
			{
				// Reuses a connector already present in a loaded scene before creating one, so a
				// single instance is handed out while one exists.
				instance = FindObjectOfType(typeof (DraneVelConnector)) as DraneVelConnector;
				if (instance == null) 
				{
					GameObject connectorObject = new GameObject("DraneVelConnector");
					instance = connectorObject.AddComponent<DraneVelConnector>();
				}
			}
			return instance;
		} 
	}

	private TALNETRO.MiniGame.GameManager _miniGameManager;
	
	public TALNETRO.MiniGame.GameManager MiniGameManager {
		get { return _miniGameManager; }
		set { _miniGameManager = value; }
	}

	/// <summary>
	/// Starts true, so InteractionAllowed returns false until some caller sets it to false.
	/// </summary>
	public bool Paused = true;

	private void Awake()
	{
		// Keeps the connector, its MiniGameManager reference and the Paused flag alive across
		// scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void SetDelegates()
	{
		Scene.onRestart		 += _onRestart;
		Scene.onPause		 += _onPause;
		Scene.onStartGame	 += _onStartGame;
		Scene.onQuitGame	 += _onQuitGame;
		Scene.onLevelList	 += _onLevelList;
		Scene.onRetryLevel	 += _onRetryLevel;
		Scene.onNextLevel	 += _onNextLevel;
	}

	/// <summary>
	/// The caller's handlers are added to the static events first, and then those events are
	/// subscribed to Scene. A delegate is immutable, so Scene receives the combined delegate as it
	/// is at this moment, and handlers added to the static events later do not reach Scene.
	/// Level-list, retry and next-level take no argument here; they are subscribed with whatever
	/// they already hold, and adding null leaves Scene unchanged.
	/// </summary>
	public void SetDelegates(Scene.OnStartGame onStartGame, Scene.OnRestart onRestart, Scene.OnPause onPause, Scene.OnQuitGame onQuitGame)
	{
		_onRestart			 += onRestart;
		_onPause			 += onPause;
		_onStartGame		 += onStartGame;
		_onQuitGame			 += onQuitGame;
		Scene.onRestart		 += _onRestart;
		Scene.onPause		 += _onPause;
		Scene.onStartGame	 += _onStartGame;
		Scene.onQuitGame	 += _onQuitGame;
		Scene.onLevelList	 += _onLevelList;
		Scene.onRetryLevel	 += _onRetryLevel;
		Scene.onNextLevel	 += _onNextLevel;
	}

	/// <summary>
	/// Subtracting the events' current delegates fully undoes a SetDelegates subscription only when
	/// they still hold the same handlers as at that call.
	/// </summary>
	public void RemoveDelegates()
	{
		Scene.onRestart		 -= _onRestart;
		Scene.onPause		 -= _onPause;
		Scene.onStartGame	 -= _onStartGame;
		Scene.onQuitGame	 -= _onQuitGame;
		Scene.onLevelList	 -= _onLevelList;
		Scene.onRetryLevel	 -= _onRetryLevel;
		Scene.onNextLevel	 -= _onNextLevel;

	}

	public void TransitionToGameOver(EncryptedGameVariable encryptedScore, int challengeScore = 0 )
	{
		PlatformPanelManager.Instance.GameOver(encryptedScore, challengeScore);
	}

	public void TransitionToHighscore()
	{
		PlatformPanelManager.Instance.GoToHighscorePanel();
	}

	public bool CheckForTutorial()
	{
		// True only past the first tutorial step, that is, when the tutorial is active and
		// tutorialStep is above 0. CheckForFirstTutorial covers step 0.
		if (PlatformPanelManager.Instance.CheckTutorial () && PlatformPanelManager.Instance.tutorialStep > 0)
						return true;
				else
		return false;
	}

	public bool CheckForFirstTutorial()
	{
		if (PlatformPanelManager.Instance.CheckTutorial () && PlatformPanelManager.Instance.tutorialStep == 0)
						return true;
				else
						return false;
	}
	
	public bool IsTutorialReady()
	{
		if (PlatformPanelManager.Instance.CheckTutorial () && PlatformPanelManager.Instance.IsTutorialReady ())
			return true;
		else
			return false;
	}

	public void ShowInGameTutorial()
	{
		PlatformPanelManager.Instance.ShowInGameTutorial(false);
	}

	public void FinishedStepTutorial()
	{
		PlatformPanelManager.Instance.FinishedStepTutorial (true);
	}
	
	public void AddEventToScore (string eventId, bool addFakeTickets=false)
	{
		// Score, play id, play time and character are read from GamePlayTracker at call time, so
		// call this after they reflect the event being scored.
		ScoreManager.Instance.QueueGameTickets (eventId, GamePlayTracker.Instance.GameScore, GamePlayTracker.Instance.GamePlayID, GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID, addFakeTickets, false);
	}
	
	public void AddEventToScoreWithPosition (string eventId, Vector3 startPos, bool addFakeTickets=false)
	{
		ScoreManager.Instance.QueueGameTickets (eventId, startPos, GamePlayTracker.Instance.GameScore, GamePlayTracker.Instance.GamePlayID, GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID, addFakeTickets, false);
	}

	/// <summary>
	/// An open popup outranks the game, so this returns false while one is shown, even in the GAME
	/// scene.
	/// </summary>
	public bool GameHasPriority ()
	{
		if (ForegroundManager.Instance.isPopupShow) {
			return false;
		}
		
		if (PlatformPanelManager.Instance.currentScene == SCENE.GAME) {
			return true;
		}
		else {
			return false;
		}
	}

	public bool MainMenuHasPriority ()
	{
		if (PlatformPanelManager.Instance.GameUIScene.activeInHierarchy && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) {
						return true;
				}
		else {
			return false;
		}
	}

	/// <summary>
	/// Input is blocked while paused. It is also blocked while a challenge or tutorial bar is shown
	/// at step 0 or at or beyond maxTutorialStep. On steps in between, those overlays do not block.
	/// Example: with maxTutorialStep 3 and the bar shown, step 1 returns true and step 3 returns
	/// false.
	/// </summary>
	public bool InteractionAllowed ()
	{
		if (Paused)
			return false;

		if (PlatformPanelManager.Instance.tutorialStep == 0) {
			if (PlatformPanelManager.Instance.isShowChallenge || PlatformPanelManager.Instance.isShowTutBar) {
				return false;
			}
		}
		if (PlatformPanelManager.Instance.tutorialStep >= PlatformPanelManager.Instance.maxTutorialStep) {
			if (PlatformPanelManager.Instance.isShowChallenge || PlatformPanelManager.Instance.isShowTutBar) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns -1 as a sentinel when neither overlay is shown; otherwise it returns the current
	/// step, which may itself be 0.
	/// </summary>
	public int GetCurrentTutorialStep()
	{
		if (PlatformPanelManager.Instance.isShowChallenge || PlatformPanelManager.Instance.isShowTutBar)
			return PlatformPanelManager.Instance.tutorialStep;
		
		return -1;
	}

	public static event Scene.OnRestart 		_onRestart;
	public static event Scene.OnPause 			_onPause;
	public static event Scene.OnStartGame 		_onStartGame;
	public static event Scene.OnQuitGame 		_onQuitGame;
	public static event Scene.OnLevelList 		_onLevelList;
	public static event Scene.OnRetryLevel 		_onRetryLevel;
	public static event Scene.OnNextLevel 		_onNextLevel;
}
}
