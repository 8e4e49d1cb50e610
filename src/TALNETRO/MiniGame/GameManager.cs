/*
 * Adapts the dragon-descent game to the shared mini-game manager it extends. Lifecycle overrides
 * run the base behaviour first and then forward to the DDGameManager singleton, which holds score,
 * level and tutorial state. GameOver turns the run into tickets and a platform score, then starts
 * the End coroutine with the level. The level is stored as an encrypted string under a per-user
 * PlayerPrefs key, and LoadData reconciles it with the level held in the achievement data string.
 */
using UnityEngine;

namespace TALNETRO.MiniGame
{
	public class GameManager : TalnetroMiniGameManager
	{
        #region Unity Methods
        public GameManager() {}

        void Awake()
        {
            // _allowBannerAds is cleared after the base call in both Awake and OnEnable, so
            // whatever the base sets is overwritten and banners stay off for this game.
            base.Awake();
            _allowBannerAds = false;
        }

        void OnEnable() {
			base.OnEnable();
            _allowBannerAds = false;
        }

        void OnDisable() {
			base.OnDisable();
        }
        #endregion

		#region Tutorial	
		/// <summary>
		/// True once the game's own step has moved past the step the connector reports: connector 2
		/// and game 3 give true, while equal steps give false.
		/// </summary>
		public bool TutorialStepComplete()
        {
			int step = _draneVelConnector.GetCurrentTutorialStep();

            if (step < Singleton<DDGameManager>.Instance.CurrentTutorialStep)
            {
				return true;
            }
            else
            {
                return false;
            }
		}

		public void MainMenuUpdateEffect()
		{
        }

		public void ForceGameFeaturesForTutorial()
		{
        }

		public void SetUpNextTutorialStep()
		{
			int currentTutorialStep = _draneVelConnector.GetCurrentTutorialStep();
		}

		public void StartTutorial()
        {
        }

        public void GameUpdate()
        {
            if (InteractionAllowed())
            {
            }
        }

        public void TutorialCompletedSuccessfully()
        {
        }
		#endregion
		
		public override void PauseGame(bool isPause)
		{
			base.PauseGame(isPause);
		}

		public override void StartGame()
		{
            // The score event factor is reset to 1.0 before the base start runs, so each run
            // begins from the same factor; RestartGame does the same.
            _scoreEventFactor.EncryptedVariable = "1.0";
			base.StartGame();

            // An incomplete platform tutorial sends the game into its tutorial instead of a normal
            // start.
            if (!PlatformPanelManager.Instance.IsTutorialComplete()) {
                Singleton<DDGameManager>.Instance.StartTutorial();
            }
			else {
            	Singleton<DDGameManager>.Instance.StartGame();
			}
		}

		public override void RestartGame()
		{
            _scoreEventFactor.EncryptedVariable = "1.0";
			base.RestartGame();
            Singleton<DDGameManager>.Instance.RestartGame();
		}

		public override void QuitGame()
		{
			base.QuitGame();
            Singleton<DDGameManager>.Instance.QuitGame();
		}

		public override void ShowLevelMenu()
		{
			base.ShowLevelMenu();
		}

		public override void RetryLevel()
		{
			base.RetryLevel();
		}

		public override void NextLevel()
		{
			base.NextLevel();
		}

		public override void ForceGameSelectionScene()
		{
			base.ForceGameSelectionScene();
		}

		public override void GameOver()
		{
			// Tickets and score are added only while _gameOver is false, whereas base.GameOver and
			// the End coroutine run on every call. The base IncreaseScore is called directly
			// because this class's IncreaseScore returns early when the platform is hidden, which
			// would drop the score in the very branch that uses it.
			if (!_gameOver)
			{
                AwardScoreTickets(Singleton<DDGameManager>.Instance.RealScore.GetDecryptedInt);
                
                // With the platform hidden the run's Score is reported; otherwise the reached
                // Level is.
                if ( MiniGameProperties.Instance.HidePlatformVisually() )
                {
                    base.IncreaseScore(Singleton<DDGameManager>.Instance.Score.GetDecryptedInt);
                }
                else
                {
                    base.IncreaseScore(Singleton<DDGameManager>.Instance.Level.GetDecryptedInt);
                }
            }

            base.GameOver();

            StartCoroutine(End(Singleton<DDGameManager>.Instance.Level.GetDecryptedInt, Singleton<DDGameManager>.Instance.Level.GetDecryptedInt.ToString()));
		}

		public void GameOverCleanUp()
		{
		}

		public override void SetAchievementData()
        {
			base.SetAchievementData();

        }

        /// <summary>
        /// Does nothing while the platform is hidden; tilePosition is accepted but not used.
        /// </summary>
        public void IncreaseScore(int value = 1, Vector3 tilePosition = default(Vector3))
        {
            if ( MiniGameProperties.Instance.HidePlatformVisually() )
            {
                return;
            }

			base.IncreaseScore(value);
        }

        public void CharacterChanged()
        {
            _currentCharacterIndex = (int)PlayerProfile.currentCharacter;
            Singleton<DDGameManager>.Instance.CurrentCharacterIndex = _currentCharacterIndex;
        }

        public void AwardTicketBonus(Vector3 screenPos)
        {
            if ( MiniGameProperties.Instance.HidePlatformVisually() )
            {
                return;
            }

            AwardTicketEvent("GameDaringDescent-TicketEvent", screenPos, true);
        }

        private void OnVideoWatched()
        {
        }

        public void ActionAfterInGameVideo()
        {
        }

        public void ActionAfterInGameInterstitial()
        {
        }

        public string GetSaveKey()
        {
            string userId = PlayerPrefs.GetString("SelleLinUserID");
            return string.Format("ddsd_{0}", userId);
        }

        public string SaveData()
        {
            // The encrypted form is what gets stored; the returned text is the plain level.
            PlayerPrefs.SetString(GetSaveKey(), Singleton<DDGameManager>.Instance.Level.EncryptedString);
            return Singleton<DDGameManager>.Instance.Level.GetDecryptedInt.ToString();
        }

        public void LoadData()
        {
            string save = PlayerPrefs.GetString(GetSaveKey(),string.Empty);

            // Takes the highest known level with a floor of 1. Example: saved 4 and achievement
            // data 7 give 7, which is written back; a saved level with no achievement data is used
            // without a write, since local storage already holds it. int.Parse throws if the
            // achievement data is not a whole number.
            if (!string.IsNullOrEmpty(_achievementDataStr) && !string.IsNullOrEmpty(save))
            {
                int savedLevel = Encryption.DecryptInt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", save.ToCharArray());
                int databaseLevel = int.Parse(_achievementDataStr);
                Singleton<DDGameManager>.Instance.Level.EncryptedVariable = Mathf.Max(1, Mathf.Max(savedLevel, databaseLevel)).ToString();
                SaveData();
            } 
            else if (!string.IsNullOrEmpty(_achievementDataStr))
            {
                int databaseLevel = int.Parse(_achievementDataStr);
                Singleton<DDGameManager>.Instance.Level.EncryptedVariable = Mathf.Max(1, databaseLevel).ToString();
                SaveData();
            } 
            else if (!string.IsNullOrEmpty(save))
            {
                int savedLevel = Encryption.DecryptInt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", save.ToCharArray());
                Singleton<DDGameManager>.Instance.Level.EncryptedVariable = Mathf.Max(1, savedLevel).ToString();
            } 
            else 
            {
                Singleton<DDGameManager>.Instance.Level.EncryptedVariable = "1";
                SaveData();
            }
        }
	}
}
