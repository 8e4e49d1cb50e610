/*
 * Base of the mini-game's manager and its bridge to the platform. Awake joins it to the
 * DraneVelConnector; while enabled, the platform's Scene events reach the virtual methods below
 * through the connector's delegates, and each login asks the server for the game's achievements
 * (they come back through SetAchievementData). A run takes the platform's focus when it starts (the
 * in-game bar with its pause button shows, and the app's pause opens PAUSE) and gives it up at its
 * game over or when it is quit. Scores and ticket events go out as connector calls, and End
 * hands the run to the platform's game over (or, with the platform hidden, its high-score panel).
 */
using System.Collections;
using UnityEngine;

namespace TALNETRO
{
	public abstract class TalnetroMiniGameManager : MonoBehaviour
	{
		#region Protected Fields
		protected bool _allowBannerAds;
		protected DraneVelConnector _draneVelConnector;
		protected EncryptedGameVariable _scoreEventFactor = new EncryptedGameVariable(ENCRYPTTYPE.FLOAT);
		protected bool _gameOver;
		protected int _currentCharacterIndex;
		protected string _achievementDataStr;
		#endregion

		private EncryptedGameVariable _score = new EncryptedGameVariable(ENCRYPTTYPE.INT);

		/// <summary>
		/// True while an in-game ad covers the game; this mini-game shows none.
		/// </summary>
		public bool ShowingInGameAd { get; protected set; }

		#region Unity Methods
		protected virtual void Awake()
		{
			_draneVelConnector = DraneVelConnector.Instance;
			_draneVelConnector.MiniGameManager = (MiniGame.GameManager)this;
		}

		protected virtual void OnEnable()
		{
			DraneVelConnector._onStartGame += StartGame;
			DraneVelConnector._onPause += PauseGame;
			DraneVelConnector._onRestart += RestartGame;
			DraneVelConnector._onQuitGame += QuitGame;
			DraneVelConnector._onLevelList += ShowLevelMenu;
			DraneVelConnector._onRetryLevel += RetryLevel;
			DraneVelConnector._onNextLevel += NextLevel;
			NetworkCommunication.OnLoginGameFinished += OnLoginGameFinished;
			_draneVelConnector.SetDelegates();
		}

		protected virtual void OnDisable()
		{
			_draneVelConnector.RemoveDelegates();
			DraneVelConnector._onStartGame -= StartGame;
			DraneVelConnector._onPause -= PauseGame;
			DraneVelConnector._onRestart -= RestartGame;
			DraneVelConnector._onQuitGame -= QuitGame;
			DraneVelConnector._onLevelList -= ShowLevelMenu;
			DraneVelConnector._onRetryLevel -= RetryLevel;
			DraneVelConnector._onNextLevel -= NextLevel;
			NetworkCommunication.OnLoginGameFinished -= OnLoginGameFinished;
		}
		#endregion

		#region Scene Events
		public virtual void PauseGame(bool isPause)
		{
			_draneVelConnector.Paused = isPause;
		}

		public virtual void StartGame()
		{
			BeginRun();
		}

		public virtual void RestartGame()
		{
			BeginRun();
		}

		public virtual void QuitGame()
		{
			_draneVelConnector.Paused = true;
			PlatformPanelManager.Instance.GameIsTheFocus = false;
		}

		public virtual void ShowLevelMenu()
		{
		}

		public virtual void RetryLevel()
		{
		}

		public virtual void NextLevel()
		{
		}

		public virtual void ForceGameSelectionScene()
		{
		}

		public virtual void GameOver()
		{
			_gameOver = true;
			PlatformPanelManager.Instance.GameIsTheFocus = false;
		}

		private void OnLoginGameFinished()
		{
			MiniGameProperties.Instance.GetGameAchievements();
		}

		public virtual void SetAchievementData()
		{
			_achievementDataStr = MiniGameProperties.Instance.AchievementData;
		}

		private void BeginRun()
		{
			_score.EncryptedVariable = "0";
			_gameOver = false;
			_draneVelConnector.Paused = false;
			PlatformPanelManager.Instance.GameIsTheFocus = true;
			ForegroundManager.Instance.CheckPanel(null, false);
		}
		#endregion

		#region Platform Calls
		public bool InteractionAllowed()
		{
			return _draneVelConnector.InteractionAllowed();
		}

		public bool GameHasPriority()
		{
			return _draneVelConnector.GameHasPriority();
		}

		protected void IncreaseScore(int value)
		{
			_score.EncryptedVariable = (_score.GetDecryptedInt + value).ToString();
			GamePlayTracker.Instance.GameScore = _score.GetDecryptedInt;
		}

		/// <summary>
		/// Queues one score event per point, scaled by the run's and the server's score event factors.
		/// </summary>
		protected void AwardScoreTickets(int score)
		{
			int events = (int)(score * _scoreEventFactor.GetDecryptedFloat * ScoreManager.Instance.ScoreEventFactor);
			for (int i = 0; i < events; i++)
			{
				_draneVelConnector.AddEventToScore(PlatformPanelManager.Instance.gameInfo.ScoreEventID);
			}
		}

		protected void AwardTicketEvent(string eventId, Vector3 screenPos, bool addFakeTickets)
		{
			_draneVelConnector.AddEventToScoreWithPosition(eventId, screenPos, addFakeTickets);
		}

		/// <summary>
		/// Saves the reached level as the achievement data, then shows the platform's game over with
		/// the run's score and the level as the challenge score.
		/// </summary>
		protected IEnumerator End(int level, string levelText)
		{
			yield return null;
			MiniGameProperties.Instance.SaveGameAchievements(levelText);

			if (MiniGameProperties.Instance.HidePlatformVisually())
			{
				PlayerPrefs.SetInt(Constants.MINIGAME_NOPLTF_SCORE_KEY, _score.GetDecryptedInt);
				_draneVelConnector.TransitionToHighscore();
			}
			else
			{
				_draneVelConnector.TransitionToGameOver(_score, level);
			}
		}
		#endregion
	}
}
