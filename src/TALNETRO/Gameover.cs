/*
 * Runs the end-of-game panel: when enabled it captures this run's score, queued ticket score and
 * in-game tickets, starts the score board with them, and subscribes to network, level-up, credit,
 * score-board and Kiip events that OnDisable removes again. Control then moves through those
 * callbacks: OnAddedCredit updates the encrypted point totals and the offline cache and hands off
 * to UpdateGameover, while score, level-up and Kiip callbacks show the buttons again.
 * CallLeaderBoard decides whether to send a score; OnLeaderSucceed and OnLeaderFailed handle the
 * reply and both finish in BestScore, which merges cached, leaderboard and current scores.
 * _countToReload and the static _isFirstTimeTutorial carry state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanlaTix;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace TALNETRO
{
	public class Gameover : Panel
	{
		/// <summary>
		/// Ceiling for _countToReload. Once the counter reaches it, CallLeaderBoard sends the score
		/// again and resets it to 1. OnLeaderFailed jumps the counter straight to this value so the
		/// next call sends.
		/// </summary>
		private const int MAX_CACHE = 10;

		public Animator overlay;
		public Transform header;
		public Text bestScoreText;
		public Button homeButton;
		public Button restartButton;
		public Button freeStuffButton;
		public Button freeButton;
		public Button shareButton;
		public Button levelSelectButton;
		public Button retryLevelButton;
		public Button nextLevelButton;
		public ScoreBoard scoreBoard;
		public GameObject loading;
		public GameObject noConnection;
		public LeaderboardContent leaderContent;
		public ShowEndGamePopup challenge;
		public ShowEndGamePopup levelup;
		public GameObject proTip;

		/// <summary>
		/// Set by ShowChallenge and used once in OnAddedCredit to add challenge tickets; OnDisable
		/// also clears it so it cannot carry into the next game over.
		/// </summary>
		private bool _isChallenge = false;
		/// <summary>
		/// Close animates the overlay out only when this is true. Home, restart and level buttons
		/// set it; share and free stuff clear it so the panel stays up.
		/// </summary>
		private bool _isFadeOut = false;
		/// <summary>
		/// Hash of the animator bool "Open", computed in Init and shared by Open, Close and
		/// WaitForClose.
		/// </summary>
		private int _openParameterId = 0;
		/// <summary>
		/// Counts CallLeaderBoard calls since the last forced send. Zero means no send has happened
		/// since Init, which makes the next call send.
		/// </summary>
		private int _countToReload = 0;
		private long _score = 0;
		private long _scoreTickets = 0;
		private long _ingameTicket = 0;
		private long _bestScore = 0;
		/// <summary>
		/// The value most recently passed to AddUserScoreLB. OnLeaderSucceed compares it with the
		/// cached best to record what reached the server.
		/// </summary>
		private long _submittedScore = 0;
		/// <summary>
		/// Incremented once per leaderboard reply, success or failure.
		/// </summary>
		private int _gameOverCount = 0;
		/// <summary>
		/// Whether the player's own row was found in the last leaderboard data and passed the id
		/// and score checks in OnLeaderSucceed.
		/// </summary>
		private bool _havePlayer = false;

		/// <summary>
		/// Key and salt pair used only to encrypt the Kiip reward quantity while it waits in
		/// _ticket.
		/// </summary>
		private const string kKey1 = "KIIP_KEY_PLACEHOLDER";
		private const string kKey2 = "KIIP_SALT_PLACEHOLDER";

		/// <summary>
		/// Encrypted Kiip reward quantity. It is set in onContentEvent and consumed and cleared in
		/// onDismissPoptartEvent; empty means nothing is pending.
		/// </summary>
		private string _ticket = string.Empty;

		private void OnEnable()
		{
			OnEnabled();
			// Buttons stay hidden until the score board, level-up or a Kiip callback shows them
			// again.
			ToggleInteractiveButtons(false);

			_isFadeOut = false;

			// ExclusiveConstants.SINGLE_GAME_PLATFORM picks PlatformPanelManager or SceneManager
			// as the source of game info here and everywhere else in the class.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				_scoreTickets = ScoreManager.Instance.GetQueuedScore(PlatformPanelManager.Instance.gameInfo.IdAsString, PlatformPanelManager.Instance.gameInfo.ScoreEventID);
			}
			else
			{
				_scoreTickets = ScoreManager.Instance.GetQueuedScore(SceneManager.Instance.gameInfo.IdAsString, SceneManager.Instance.gameInfo.ScoreEventID);
			}

			_score = ScoreManager.Instance.LastScore;
			_ingameTicket = ForegroundManager.Instance.ingameUI.inGameTicket;

			loading.SetActive(false);
			leaderContent.ResetPosition();
			// These three values are kept in fields so SetReconnect can rebuild the board with the
			// same numbers.
			scoreBoard.Init(_ingameTicket, _scoreTickets, _score);

			ScoreManager.Instance.SetCountTickets(scoreBoard.totalTickets);

			// Each subscription here has a matching removal in OnDisable; adding one without the
			// other would stack handlers on every enable.
			NetworkCommunication.OnLeaderSucceed += OnLeaderSucceed;
			NetworkCommunication.OnLeaderFailed += OnLeaderFailed;

			LevelSlider.onLevelUp             += OnLevelup;
			ScoreManager.OnAddCreditDone      += OnAddedCredit;
			ScoreBoard.onScoreUpdate          += OnScoreUpdate;

			// The analytics event is skipped when the active game id is empty.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.gameInfo.IdAsString != String.Empty)
			{
				Analytics.CustomEvent("Played Game", new Dictionary<string, object> { { "Game Name", PlatformPanelManager.Instance.gameInfo.IdAsString } });
			}
			else if (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.gameInfo.IdAsString != String.Empty)
			{
				Analytics.CustomEvent("Played Game", new Dictionary<string, object> { { "Game Name", SceneManager.Instance.gameInfo.IdAsString } });
			}

			// Shows loading until a leaderboard reply arrives; the pro tip and the leaderboard's
			// parent are hidden until then.
			proTip.SetActive(false);
			leaderContent.transform.parent.gameObject.SetActive(false);
			loading.SetActive(true);

			Kiip.sessionFailedToStartEvent  += sessionFailedToStartEvent;
			Kiip.sessionStartedEvent        += sessionStartedEvent;
			Kiip.onSaveMomentFailedEvent    += onSaveMomentFailedEvent;
			Kiip.onSaveMomentFinishedEvent  += onSaveMomentFinishedEvent;
			Kiip.onContentEvent             += onContentEvent;
			Kiip.onShowNotificationEvent    += onShowNotificationEvent;
			Kiip.onClickNotificationEvent   += onClickNotificationEvent;
			Kiip.onDismissNotificationEvent += onDismissNotificationEvent;
			Kiip.onShowModalEvent           += onShowModalEvent;
			Kiip.onDismissModalEvent        += onDismissModalEvent;
			Kiip.onShowPoptartEvent         += onShowPoptartEvent;
			Kiip.onDismissPoptartEvent      += onDismissPoptartEvent;
			Kiip.onVideoShowEvent           += onVideoShowEvent;
			Kiip.onVideoDismissEvent        += onVideoDismissEvent;
		}

		private void OnDisable()
		{
			_isChallenge = false;

			NetworkCommunication.OnLeaderSucceed -= OnLeaderSucceed;
			NetworkCommunication.OnLeaderFailed -= OnLeaderFailed;

			LevelSlider.onLevelUp             -= OnLevelup;
			ScoreManager.OnAddCreditDone      -= OnAddedCredit;
			ScoreBoard.onScoreUpdate          -= OnScoreUpdate;

			// The overlay is switched off here only when the current scene is MAIN; in other
			// scenes Close and WaitForClose handle it.
			if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) ||
				(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN))
			{
				this.overlay.gameObject.SetActive(false);
			}

			Kiip.sessionFailedToStartEvent  -= sessionFailedToStartEvent;
			Kiip.sessionStartedEvent        -= sessionStartedEvent;
			Kiip.onSaveMomentFailedEvent    -= onSaveMomentFailedEvent;
			Kiip.onSaveMomentFinishedEvent  -= onSaveMomentFinishedEvent;
			Kiip.onContentEvent             -= onContentEvent;
			Kiip.onShowNotificationEvent    -= onShowNotificationEvent;
			Kiip.onClickNotificationEvent   -= onClickNotificationEvent;
			Kiip.onDismissNotificationEvent -= onDismissNotificationEvent;
			Kiip.onShowModalEvent           -= onShowModalEvent;
			Kiip.onDismissModalEvent        -= onDismissModalEvent;
			Kiip.onShowPoptartEvent         -= onShowPoptartEvent;
			Kiip.onDismissPoptartEvent      -= onDismissPoptartEvent;
			Kiip.onVideoShowEvent           -= onVideoShowEvent;
			Kiip.onVideoDismissEvent        -= onVideoDismissEvent;

			OnDisabled();
		}

		/// <summary>
		/// Runs when ScoreManager finishes adding credit. isSendingData is passed on to
		/// UpdateGameover whatever branch runs.
		/// </summary>
		private void OnAddedCredit(bool isSendingData)
		{
			if (NetworkListener.Instance.AbleToConnectWithNetwork(false) && isSendingData)
			{
				// Local point totals are updated only when ads are loaded; otherwise a user
				// refresh is requested through GetUserStart.
				if (AdMediator.Instance.IsAdsLoaded)
				{
					// Stored points are encrypted, so each total is decrypted, added to and
					// encrypted back. For example, 500 stored plus 30 board tickets gives 530,
					// plus any challenge tickets.
					long numDrawPoints = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.DrawPoints) + scoreBoard.totalTickets;

					if (_isChallenge)
					{
						_isChallenge = false;
						if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
						{
							numDrawPoints += PlatformPanelManager.Instance.GetChallengeTickets();
						}
						else
						{
							numDrawPoints += SceneManager.Instance.GetChallengeTickets();
						}
					}

					PlayerProfile.DrawPoints = Encryption.Encrypt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", numDrawPoints);

					if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
					{
						// Games whose id contains "slot", in any case, add to draw points but not
						// to lifetime points.
						if (PlatformPanelManager.Instance.gameInfo != null && PlatformPanelManager.Instance.gameInfo.IdAsString.ToLower().IndexOf("slot") == -1)
						{
							long numLifeTimePoints = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LifeTimePoints) + scoreBoard.totalTickets;
							PlayerProfile.LifeTimePoints = Encryption.Encrypt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", numLifeTimePoints);
						}
					}
					else
					{
						if (SceneManager.Instance.gameInfo != null && SceneManager.Instance.gameInfo.Id.ToString().ToLower().IndexOf("slot") == -1)
						{
							long numLifeTimePoints = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LifeTimePoints) + scoreBoard.totalTickets;
							PlayerProfile.LifeTimePoints = Encryption.Encrypt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", numLifeTimePoints);
						}
					}

					// Copies the newly encrypted totals into the offline cache and saves it, so an
					// offline restart sees the same points.
					OfflineCache.Instance.Data.DrawPoints = PlayerProfile.DrawPoints;
					OfflineCache.Instance.Data.LifeTimePoints = PlayerProfile.LifeTimePoints;

					OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
					OfflineCache.Instance.UpdateOfflineLevelData();

					ForegroundManager.Instance.stripPanel.SetPlayerOffline();
				}
				else
				{
					NetworkCommunication.Instance.GetUserStart();
				}
			}
			else
			{
				// Offline or not sending: a named profile (not containing "no name") only
				// refreshes offline level data. Any other profile falls back to GetUserStart.
				if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty && 
					PlayerProfile.Name.IndexOf("no name") == -1)
				{
					OfflineCache.Instance.UpdateOfflineLevelData();
					ForegroundManager.Instance.stripPanel.SetPlayerOffline();
				}
				else
				{
					NetworkCommunication.Instance.GetUserStart();
				}
			}
			UpdateGameover(isSendingData);
		}

		/// <summary>
		/// Static, so it is shared across every Gameover instance. ToggleInteractiveButtons sets it
		/// once buttons are shown, and it gates the tutorial steps in UpdateBestScore and the
		/// listener setup.
		/// </summary>
		private static bool _isFirstTimeTutorial = false;
		/// <summary>
		/// On success the score board plays its next step, and the first-game analytics event fires
		/// once per device, guarded by the PlayedOnce PlayerPrefs flag. On failure the buttons are
		/// shown at once so the panel is not stuck.
		/// </summary>
		public void UpdateGameover(bool isSucceed)
		{
			if (isSucceed)
			{
				scoreBoard.PlayStep();
				if (Constants.IS_FIRST_TIME_TUTORIAL && PlayerPrefs.GetInt("PlayedOnce", 0) == 0)
				{
					if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
					{
						Analytics.CustomEvent("Played First Game", new Dictionary<string, object> { { "Game Name", PlatformPanelManager.Instance.gameInfo.IdAsString } });
					}
					else
					{
						Analytics.CustomEvent("Played First Game", new Dictionary<string, object> { { "Game Name", SceneManager.Instance.gameInfo.IdAsString } });
					}
					PlayerPrefs.SetInt("PlayedOnce", 1);
				}
			}
			else
			{
				ToggleInteractiveButtons(true);
			}
		}

		/// <summary>
		/// Rebuilds the score board from the values captured in OnEnable.
		/// </summary>
		public void SetReconnect()
		{
			scoreBoard.Init(_ingameTicket, _scoreTickets, _score);
		}

		public void ShowChallenge(string[] descriptions)
		{
			_isChallenge = true;
			challenge.ShowPopup(descriptions);
		}

		private void OnScoreUpdate()
		{
			ToggleInteractiveButtons(true);
		}

		/// <summary>
		/// Level-up is ignored while the platform is hidden and during the first-time tutorial. In
		/// those cases the buttons simply come back.
		/// </summary>
		private void OnLevelup(bool isLevelup)
		{
			if (MiniGameProperties.Instance.HidePlatformVisually())
			{
				isLevelup = false;
			}
			if (isLevelup && !Constants.IS_FIRST_TIME_TUTORIAL)
			{
				AudioManager.Play("Audio/SFX/Shell/Level Up");
				// The level is stored encrypted; the analytics event fires only on reaching level
				// 2.
				long level = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.Level.Number);
				if (level == 2)
				{
					Analytics.CustomEvent("Level Up", new Dictionary<string, object> { { "Level", level } });
				}
				levelup.ShowPopup(Conversion.AddCommas(level));
				// CheckUnlockedGame removes itself on its first call, so it runs once per level-up
				// popup.
				ShowEndGamePopup.onPopupClosed += CheckUnlockedGame;
			}
			else
			{
				ToggleInteractiveButtons(true);
			}
		}

		private void CheckUnlockedGame()
		{
			ShowEndGamePopup.onPopupClosed -= CheckUnlockedGame;
			// After the unlocked-game check completes, a Kiip moment is saved when the decrypted
			// level is 2 or more.
			ForegroundManager.Instance.CheckUnlockedGame(() =>
			{
				long level = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.Level.Number);
				if (level >= 2)
					Kiip.saveMoment("level_1k"); // player leveled up after Level 1 which means we should fire kiip event
			});
		}

		/// <summary>
		/// Decides whether to send a score, in three stages. First, it may resubmit the cached
		/// best. Second, it may send a new best. Otherwise it sends on a reload schedule or just
		/// redraws from what is already loaded. Any zero score is sent as 1.
		/// </summary>
		public void CallLeaderBoard()
		{
			// This stage runs only while _bestScore is 0, which it is until BestScore sets it.
			if (_bestScore == 0)
			{
				long lastBestScore = 0;
				bool isWaitingSubmit = false;

				string key = string.Empty;
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					key = PlatformPanelManager.Instance.gameInfo.IdAsString;
				}
				else
				{
					key = SceneManager.Instance.gameInfo.IdAsString;
				}

				if (OfflineCache.Instance.Data.HiScores != null && OfflineCache.Instance.Data.HiScores.Count > 0)
				{
					if (OfflineCache.Instance.Data.HiScores.ContainsKey(key))
					{
						lastBestScore = OfflineCache.Instance.Data.HiScores[key];
					}

					// When the cached best equals the last offline score already recorded as sent,
					// the ossc counter in PlayerPrefs grows. From its second match onward,
					// isWaitingSubmit stops the cached best from being sent again.
					if (lastBestScore == CheatCatchManager.Instance.GetLastSubmittedOfflineScoreForGame(key))
					{
						int submitCheatCount = PlayerPrefs.GetInt("ossc", 0);

						if (submitCheatCount >= 1)
						{
							isWaitingSubmit = true;
						}

						PlayerPrefs.SetInt("ossc", submitCheatCount + 1);
					}
				}

				// A cached best higher than this run's score is sent in place of the run's score,
				// and the call ends.
				if (lastBestScore > _score && !isWaitingSubmit)
				{
					_countToReload = 1;
					if (leaderContent.CountLeader() == 0)
					{
						loading.SetActive(true);
						noConnection.SetActive(false);
						proTip.SetActive(false);
					}

					long saveScore = lastBestScore == 0 ? 1 : lastBestScore;
					_submittedScore = saveScore;

					if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
					{
						NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, saveScore);
					}
					else
					{
						NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, saveScore);
					}
					return;
				}
			}
			
			if (_score > _bestScore)
			{
				// A new best is sent at once for games without levels. On the single-game platform
				// with levels it is sent only when the counter is at least 5; otherwise it falls
				// through to the reload schedule.
				if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && MiniGameProperties.Instance.HasLevels() && _countToReload >= 5) ||
					(!MiniGameProperties.Instance.HasLevels()))
				{
					_countToReload = 1;
					if (leaderContent.CountLeader() == 0)
					{
						loading.SetActive(true);
						noConnection.SetActive(false);
						proTip.SetActive(false);
					}

					long saveScore = _score == 0 ? 1 : _score;
					_submittedScore = saveScore;

					if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
					{
						NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, saveScore);
					}
					else
					{
						NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, saveScore);
					}
					return;
				}
			}
			
			// Sends when the counter is 0, has reached MAX_CACHE, or fewer than two leaderboard
			// entries are loaded. The counter steps 0→1, then +1 per call, and MAX_CACHE wraps to
			// 1. With two or more entries, counters 1 to 9 take the no-send branch.
			if (_countToReload == 0 || _countToReload >= MAX_CACHE || leaderContent.CountLeader() < 2)
			{ // first time || reload then submit || have accessibility but doesn't have leaderboard
				if (_countToReload >= MAX_CACHE)
				{
					_countToReload = 1;
				}
				else
				{
					_countToReload += 1;
				}

				long saveScore = _score == 0 ? 1 : _score;
				_submittedScore = saveScore;

				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, saveScore);
				}
				else
				{
					NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, saveScore);
				}
			}
			else
			{ // no submit
				// With no send, an online device redraws the loaded board through OnLeaderSucceed
				// with empty data. An offline device with entries fails straight away.
				_countToReload += 1;
				if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
				{
					OnLeaderSucceed(string.Empty);
				}
				else
				{
					if (leaderContent.CountLeader() > 0)
					{
						OnLeaderFailed();
					}
					else
					{
						// With no entries offline, connectivity is checked again with a 1f
						// argument; if it is back, the score is sent, otherwise the failure path
						// runs.
						NetworkCommunication.Instance.CheckConnectionWithCallback(delegate()
						{
							if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
							{
								_countToReload = 1;
								loading.SetActive(true);
								noConnection.SetActive(false);
								proTip.SetActive(false);

								long saveScore = _score == 0 ? 1 : _score;
								_submittedScore = saveScore;
								
								if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
								{
									NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, saveScore);
								}
								else
								{
									NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, saveScore);
								}
							}
							else
							{
								OnLeaderFailed();
							}
						}, 1f);
					}
				}
			}
		}

		/// <summary>
		/// data is a JSON list of LeaderboardScore. An empty string means the rows already loaded
		/// are reused instead of parsed.
		/// </summary>
		public void OnLeaderSucceed(string data)
		{
			_gameOverCount++;
			
			loading.SetActive(false);
			noConnection.SetActive(false);
			proTip.SetActive(false);
			leaderContent.transform.parent.gameObject.SetActive(true);
			leaderContent.transform.parent.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);

			bool isRefreshContent = false;

			bool havePlayer = false;
			bool haveFbId = PlayerProfile.FbId == null || PlayerProfile.FbId == string.Empty ? false : true;
			bool isFacebookId = true;
			bool isScore = true;
			long lastBestScore = 0;

			if (data != string.Empty)
			{
				PlatformDebugConsole.Print(" *******  LEADERBOARD DATA IS " + data);
				List<LeaderboardScore> lbScore = Newtonsoft.Json.JsonConvert.DeserializeObject<List<LeaderboardScore>>(data);
				if (lbScore.Count > 0)
				{
					// Finds the player by a case-insensitive first and last name match; setting i
					// past Count ends the loop after the first match. isFacebookId drops when any
					// row checked up to that point lacks an fbId while the player has one.
					for (int i = 0; i < lbScore.Count; i++)
					{
						if (haveFbId)
						{
							if (string.IsNullOrEmpty(lbScore[i].fbId))
							{
								isFacebookId = false;
							}
						}

						if (lbScore[i].lastName.ToLower() == PlayerProfile.LastName.ToLower())
						{
							if (lbScore[i].name.ToLower() == PlayerProfile.FirstName.ToLower())
							{
								isRefreshContent = true;
								havePlayer = true;

								// The player's row is treated as stale when its score is below the
								// best this panel already holds.
								if (lbScore[i].score < _bestScore)
								{
									isScore = false;
								}
								i = lbScore.Count + 1;
							}
						}
					}
				}
				leaderContent.LoadItem(data);

				_havePlayer = havePlayer;
				// A found player whose row fails the id or score check is treated as not found,
				// and the content is still refreshed.
				if (_havePlayer)
				{
					if (!isFacebookId || !isScore)
					{
						_havePlayer = false;
						isRefreshContent = true;
					}
				}
			}
			else
			{
				if (leaderContent != null && leaderContent.CountLeader() >= 2)
				{
					leaderContent.RefreshAndUpdateContent();
					isRefreshContent = true;
				}
			}

			// Runs before the cache check below, because BestScore writes the merged best into
			// HiScores.
			BestScore();

			if (OfflineCache.Instance.Data.HiScores != null && OfflineCache.Instance.Data.HiScores.Count > 0)
			{
				string key = string.Empty;
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					key = PlatformPanelManager.Instance.gameInfo.IdAsString;
				}
				else
				{
					key = SceneManager.Instance.gameInfo.IdAsString;
				}

				if (OfflineCache.Instance.Data.HiScores.ContainsKey(key))
				{
					lastBestScore = OfflineCache.Instance.Data.HiScores[key];
				}

				// When the cached best equals the score just sent, it is recorded as the last sent
				// offline score. This is the value the first stage of CallLeaderBoard compares
				// against.
				if (lastBestScore == _submittedScore)
				{
					CheatCatchManager.Instance.SetLastSubmittedOfflineScoreForGame(key, lastBestScore);
				}
			}

			if (!isRefreshContent && leaderContent.CountLeader() >= 2)
			{
				isRefreshContent = true;
			}

			// The board is shown at full alpha only with at least two entries; with fewer, the pro
			// tip replaces it even if a refresh was flagged.
			if (leaderContent.CountLeader() < 2)
			{
				isRefreshContent = false;
			}

			if (!isRefreshContent)
			{
				proTip.SetActive(true);
				proTip.GetComponent<ProTip>().UpdateTip();
				leaderContent.transform.parent.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
			}
			else
			{
				leaderContent.transform.parent.gameObject.GetComponent<CanvasRenderer>().SetAlpha(1f);
			}

			// One-shot static flag: it is cleared before sending so the reply to this send does
			// not trigger another. The best score is sent with zero mapped to 1.
			if (LeaderboardContent.IS_FORCE_UPDATE)
			{
				LeaderboardContent.IS_FORCE_UPDATE = false;
				
				long saveScore = _bestScore == 0 ? 1 : _bestScore;
				_submittedScore = saveScore;

				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, saveScore);
				}
				else
				{
					NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, saveScore);
				}
			}
		}

		/// <summary>
		/// All branches hide loading and the board and show a pro tip; the first branch leaves
		/// noConnection as it is.
		/// </summary>
		public void OnLeaderFailed()
		{
			_gameOverCount++;

			if (leaderContent.CountLeader() > 0)
			{
				// Pushing the counter to MAX_CACHE makes the next CallLeaderBoard call send again.
				if (_countToReload > 1)
				{
					_countToReload = MAX_CACHE;
					loading.SetActive(false);
					proTip.SetActive(true);
					proTip.GetComponent<ProTip>().UpdateTip();
					leaderContent.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					loading.SetActive(false);
					noConnection.SetActive(false);
					proTip.SetActive(true);
					proTip.GetComponent<ProTip>().UpdateTip();
					leaderContent.transform.parent.gameObject.SetActive(false);
				}
			}
			else
			{
				loading.SetActive(false);
				noConnection.SetActive(false);
				proTip.SetActive(true);
				proTip.GetComponent<ProTip>().UpdateTip();
				leaderContent.transform.parent.gameObject.SetActive(false);
			}

			BestScore();
		}

		/// <summary>
		/// Takes the best of the cached high score and the leaderboard best, lifts it to this run's
		/// score when that is higher, shows it, and writes it back to the offline cache.
		/// </summary>
		private void BestScore()
		{
			long currentBestScore = 0;
			string key = string.Empty;
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				key = PlatformPanelManager.Instance.gameInfo.IdAsString;
			}
			else
			{
				key = SceneManager.Instance.gameInfo.IdAsString;
			}

			if (OfflineCache.Instance.Data.HiScores != null && OfflineCache.Instance.Data.HiScores.Count > 0)
			{
				if (OfflineCache.Instance.Data.HiScores.ContainsKey(key))
				{
					currentBestScore = OfflineCache.Instance.Data.HiScores[key];
				}
			}
			else
			{
				// A null or empty score map is replaced with a new dictionary so the write at the
				// end always has a target.
				OfflineCache.Instance.Data.HiScores = new Dictionary<string, long>();
			}
			currentBestScore = leaderContent.GetBestScore() > currentBestScore ? leaderContent.GetBestScore() : currentBestScore;

			// With no guest id stored, the best is shown. For example, cached 800, board 950 and
			// score 1200 give _bestScore 1200. With a guest id, "--" is shown and 0 is cached for
			// this game.
			if (PlayerPrefs.GetString("BigTimeGuestID", string.Empty) == string.Empty)
			{
				if (currentBestScore > 0)
				{
					if (currentBestScore < _score)
					{
						currentBestScore = _score;
					}
					bestScoreText.text = Conversion.AddCommas(currentBestScore);
				}
				else
				{
					// With no positive best, _bestScore stays 0 but the text still shows this
					// run's score, or "0".
					currentBestScore = 0;
					if (_score > 0)
						bestScoreText.text = Conversion.AddCommas(_score);
					else
						bestScoreText.text = "0";
				}
			}
			else
			{
				currentBestScore = 0;
				bestScoreText.text = "--";
			}

			_bestScore = currentBestScore;
			OfflineCache.Instance.Data.HiScores[key] = _bestScore;
			OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
		}

		/// <summary>
		/// During the first-time tutorial, two tutorial steps run in sequence before the bonus
		/// submission starts. Otherwise the submission starts at once.
		/// </summary>
		public void UpdateBestScore()
		{
			if (!_isFirstTimeTutorial && Constants.IS_FIRST_TIME_TUTORIAL)
			{
				ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.TICKET, ROBOT_POS.BOTTOM_RIGHT, () =>
				{
					ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.POT, ROBOT_POS.BOTTOM_LEFT, () =>
					{
						StartCoroutine(WaitForSubmitScore());
					});
				});
			}
			else
			{
				StartCoroutine(WaitForSubmitScore());
			}
		}

		/// <summary>
		/// Waits frame by frame until the score board reports a character bonus count of 0 or more;
		/// -1 or below means not yet known. It then queues one credit per bonus ticket and submits
		/// the queue once; a count of 3 gives three queued credits and one SubmitQueue.
		/// </summary>
		private IEnumerator WaitForSubmitScore()
		{
			while (scoreBoard.CharacterBonusTicket <= -1)
			{
				yield return new WaitForEndOfFrame();
			}

			for (int i = 0; i < scoreBoard.CharacterBonusTicket; ++i)
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					ScoreManager.Instance.QueueCredit(PlatformPanelManager.Instance.gameInfo.CharacterBonusEvent, GamePlayTracker.Instance.GameScore, GamePlayTracker.Instance.GamePlayID, GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID, false, false);
				}
				else
				{
					ScoreManager.Instance.QueueCredit(SceneManager.Instance.gameInfo.CharacterBonusEvent, GamePlayTracker.Instance.GameScore, GamePlayTracker.Instance.GamePlayID, GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID, false, false);
				}
			}
			ScoreManager.Instance.SubmitQueue();
		}

		/// <summary>
		/// Hiding hides all eight buttons. Showing shows the five common ones, except on the
		/// single-game platform with levels, where the level buttons replace home, restart and free
		/// stuff, leaving free and share beside them.
		/// </summary>
		private void ToggleInteractiveButtons(bool isEnable)
		{
			this.homeButton.gameObject.SetActive(isEnable);
			this.restartButton.gameObject.SetActive(isEnable);
			this.freeStuffButton.gameObject.SetActive(isEnable);
			this.freeButton.gameObject.SetActive(isEnable);
			this.shareButton.gameObject.SetActive(isEnable);
			if (!isEnable)
			{
				this.levelSelectButton.gameObject.SetActive(isEnable);
				this.retryLevelButton.gameObject.SetActive(isEnable);
				this.nextLevelButton.gameObject.SetActive(isEnable);
			}
			else
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM && MiniGameProperties.Instance.HasLevels())
				{
					this.levelSelectButton.gameObject.SetActive(isEnable);
					this.retryLevelButton.gameObject.SetActive(isEnable);
					this.nextLevelButton.gameObject.SetActive(isEnable);

					this.homeButton.gameObject.SetActive(!isEnable);
					this.restartButton.gameObject.SetActive(!isEnable);
					this.freeStuffButton.gameObject.SetActive(!isEnable);
				}
			}

			if (isEnable)
			{
				// Showing the buttons also stops the activity indicator and marks the first-time
				// tutorial as passed for later panels.
				Handheld.StopActivityIndicator();
				if (!_isFirstTimeTutorial)
				{
					_isFirstTimeTutorial = true;
				}
			}
		}

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.GAMEOVER;
			_openParameterId = Animator.StringToHash("Open");
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			// Resetting the counter to 0 makes the first CallLeaderBoard after Init send a score.
			_countToReload = 0;
			InitiliazeTransition();
		}

		/// <summary>
		/// Turns the overlay on and sets its animator bool so it plays the open state.
		/// </summary>
		public override void Open(bool openingFromQueue = false)
		{
			base.Open(openingFromQueue);

			if (overlay != null)
			{
				overlay.gameObject.SetActive(true);
				overlay.SetBool(_openParameterId, true);
			}
		}

		public override void Close(bool openingSlidingChild = false)
		{
			base.Close(openingSlidingChild);

			// The overlay animates out only when a button asked for a fade and the overlay is
			// active.
			if (_isFadeOut && overlay.gameObject.activeSelf && overlay != null)
			{
				overlay.SetBool(_openParameterId, false);
				StartCoroutine(WaitForClose());
			}
		}

		/// <summary>
		/// Polls once per frame until animator layer 0 sits in "Closed" outside a transition, or
		/// "Open" is set again by a reopen. The overlay is deactivated only in the first case, so a
		/// quick reopen keeps it visible.
		/// </summary>
		private IEnumerator WaitForClose()
		{
			bool closedStateReached = false;
			bool wantToClose = true;

			while (!closedStateReached && wantToClose)
			{
				if (!overlay.IsInTransition(0))
				{
					closedStateReached = overlay.GetCurrentAnimatorStateInfo(0).IsName("Closed");
				}

				wantToClose = !overlay.GetBool(_openParameterId);

				yield return new WaitForEndOfFrame();
			}

			if (wantToClose)
			{
				this.overlay.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// On reconnect with a named profile, a score of 1 is sent and the bonus-ticket submission
		/// runs.
		/// </summary>
		protected override void UpdateConnection()
		{
			ForegroundManager.Instance.HideLoader();
			if (_isConnect && PlayerProfile.Name != null && PlayerProfile.Name != String.Empty)
			{
				_submittedScore = 1;
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					NetworkCommunication.Instance.AddUserScoreLB(PlatformPanelManager.Instance.gameInfo.IdAsString, 1);
				}
				else
				{
					NetworkCommunication.Instance.AddUserScoreLB(SceneManager.Instance.gameInfo.IdAsString, 1);
				}
				UpdateBestScore();
			}
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();

			// A fresh arrival sets the best-score text. When both values are positive, it is
			// overwritten only if this run beats the best; otherwise it shows the best or "--".
			// Ads are then requested.
			if (PanelManager.Instance.lastType != PANEL.FREE_STUFF)
			{
				if (_score > 0 && _bestScore > 0)
				{
					if (_score > _bestScore)
					{
						bestScoreText.text = Conversion.AddCommas(_score);
					}
				}
				else
				{
					if (_bestScore > 0)
					{
						bestScoreText.text = Conversion.AddCommas(_bestScore);
					}
					else
					{
						bestScoreText.text = "--";
					}
				}

				AdMediator.Instance.ShowAds(true, true);
			}
			else
			{
				// Returning from FREE_STUFF replays the last total, shows the buttons, and
				// restores the board or the pro tip by the same two-entry rule as OnLeaderSucceed.
				scoreBoard.PlayLastTotalScore();
				ToggleInteractiveButtons(true);
				if (leaderContent.CountLeader() >= 2)
				{
					loading.SetActive(false);
					proTip.SetActive(false);
					leaderContent.transform.parent.gameObject.SetActive(true);
					leaderContent.transform.parent.gameObject.GetComponent<CanvasRenderer>().SetAlpha(1f);
				}
				else
				{
					loading.SetActive(false);
					proTip.SetActive(true);
					leaderContent.transform.parent.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
				}
			}
		}

		public override void AddListeners()
		{
			base.AddListeners();

			homeButton.onClick.AddListener(ClickHome);
			// Level buttons are wired only on the single-game platform with levels, matching where
			// ToggleInteractiveButtons shows them.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && MiniGameProperties.Instance.HasLevels())
			{
				levelSelectButton.onClick.AddListener(ClickLevelList);
				retryLevelButton.onClick.AddListener(ClickRetryLevel);
				nextLevelButton.onClick.AddListener(ClickNextLevel);
			}

			// While the first-time tutorial is active, only restart is clickable; free stuff, free
			// and share are made non-interactable and left unwired.
			if (!_isFirstTimeTutorial)
			{
				if (!Constants.IS_FIRST_TIME_TUTORIAL)
				{
					restartButton.interactable = true;
					freeStuffButton.interactable = true;
					freeButton.interactable = true;
					shareButton.interactable = true;
					
					restartButton.onClick.AddListener(ClickRestart);
					freeStuffButton.onClick.AddListener(ClickFreeStuff);
					freeButton.onClick.AddListener(ClickFreeStuff);
					shareButton.onClick.AddListener(ClickShare);
					_isFirstTimeTutorial = true;
				}
				else
				{
					restartButton.interactable = true;
					freeStuffButton.interactable = false;
					freeButton.interactable = false;
					shareButton.interactable = false;
					restartButton.onClick.AddListener(ClickRestart);
					_isFirstTimeTutorial = false;
				}
			}
			else
			{
				if (!Constants.IS_FIRST_TIME_TUTORIAL)
				{
					restartButton.interactable = true;
					freeStuffButton.interactable = true;
					freeButton.interactable = true;
					shareButton.interactable = true;
					
					restartButton.onClick.AddListener(ClickRestart);
					freeStuffButton.onClick.AddListener(ClickFreeStuff);
					freeButton.onClick.AddListener(ClickFreeStuff);
					shareButton.onClick.AddListener(ClickShare);
				}
				else
				{
					restartButton.interactable = true;
					freeStuffButton.interactable = false;
					freeButton.interactable = false;
					shareButton.interactable = false;
					restartButton.onClick.AddListener(ClickRestart);
				}
			}
		}

		public override void RemoveListeners()
		{
			// Clears all eight buttons, including level buttons that may never have been wired.
			homeButton.onClick.RemoveAllListeners();
			restartButton.onClick.RemoveAllListeners();
			freeStuffButton.onClick.RemoveAllListeners();
			freeButton.onClick.RemoveAllListeners();
			shareButton.onClick.RemoveAllListeners();
			levelSelectButton.onClick.RemoveAllListeners();
			retryLevelButton.onClick.RemoveAllListeners();
			nextLevelButton.onClick.RemoveAllListeners();
		}

		private void ClickShare()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();

			_isFadeOut = false;

			string gameName = string.Empty;
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				// Inserts a space before capitals that start a word. "SuperJumpGame" becomes
				// "Super Jump Game", and "HTMLParser" becomes "HTML Parser" because only the
				// second alternative matches the "P".
				gameName = System.Text.RegularExpressions.Regex.Replace(PlatformPanelManager.Instance.gameInfo.GameName, "((?<=\\p{Ll})\\p{Lu})|((?!\\A)\\p{Lu}(?>\\p{Ll}))", " $0");
			}
			else
			{
				gameName = System.Text.RegularExpressions.Regex.Replace(SceneManager.Instance.gameInfo.GameName, "((?<=\\p{Ll})\\p{Lu})|((?!\\A)\\p{Lu}(?>\\p{Ll}))", " $0");
			}

			// The share text uses the raw score, so no thousands separators are added here.
			string description = "I just scored " + _score + " in " + gameName + " playing Big Time. Only App where you can win cash playing free games.";
			FacebookManager.Instance.ShareUsOnFacebook("https://www.games.example/s/img/game_BT.jpg", description, "Big Time - Play. Earn. Win!", "https://www.games.example/wgw/rO");

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				Analytics.CustomEvent("Shared Score", new Dictionary<string, object> { { "Game Name", PlatformPanelManager.Instance.gameInfo.IdAsString } });
			}
			else
			{
				Analytics.CustomEvent("Shared Score", new Dictionary<string, object> { { "Game Name", SceneManager.Instance.gameInfo.IdAsString } });
			}
		}

		/// <summary>
		/// Clears queued credit, the board's high score and in-game ticket and booster state before
		/// leaving. On the single-game platform the game is quit first, then the scene switches to
		/// MAIN at game selection.
		/// </summary>
		private void ClickHome()
		{
			Handheld.StopActivityIndicator();
			AdMediator.Instance.DestroyBanner();

			ForegroundManager.Instance.PlayTouchEffectForwardSound();

			ScoreManager.Instance.ResetQueueCredit();
			scoreBoard.ResetHighScore();

			_isFadeOut = true;
			Constants.SHOW_INVITE += 1;
			ForegroundManager.Instance.ingameUI.ResetTicket();
			ForegroundManager.Instance.ingameUI.ToggleBoosterParticle(false);
			ForegroundManager.Instance.ingameUI.RemoveBooseterParticle();

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				PlatformPanelManager.Instance.QuitGame();
				PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
			}
			else
			{
				SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
			}
		}

		/// <summary>
		/// The restart happens in the panel-close callback, so the panel finishes closing before
		/// the game restarts.
		/// </summary>
		private void ClickRestart()
		{
			Handheld.StopActivityIndicator();
			AdMediator.Instance.DestroyBanner(false);
			
			ScoreManager.Instance.ResetQueueCredit();
			scoreBoard.ResetHighScore();

			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			_isFadeOut = true;
			ForegroundManager.Instance.ingameUI.ResetTicket(true);

			PanelManager.Instance.CloseCurrentPanel(delegate()
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					PlatformPanelManager.Instance.Restart();
				}
				else
				{
					SceneManager.Instance.Restart();
				}
			});
		}

		/// <summary>
		/// Opens the free-stuff panel without fading the overlay; OnPanelReady restores this
		/// panel's state on return.
		/// </summary>
		private void ClickFreeStuff()
		{
			Handheld.StopActivityIndicator();
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			_isFadeOut = false;
			PanelManager.Instance.OpenPanel(PANEL.FREE_STUFF);
		}

		/// <summary>
		/// Same reset as ClickHome, but the level screen opens only after the panel has closed and
		/// only on the single-game platform.
		/// </summary>
		private void ClickLevelList()
		{
			Handheld.StopActivityIndicator();
			AdMediator.Instance.DestroyBanner();

			ForegroundManager.Instance.PlayTouchEffectForwardSound();

			ScoreManager.Instance.ResetQueueCredit();
			scoreBoard.ResetHighScore();

			_isFadeOut = true;
			Constants.SHOW_INVITE += 1;
			ForegroundManager.Instance.ingameUI.ResetTicket();
			ForegroundManager.Instance.ingameUI.ToggleBoosterParticle(false);
			ForegroundManager.Instance.ingameUI.RemoveBooseterParticle();

			PanelManager.Instance.CloseCurrentPanel(delegate()
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					PlatformPanelManager.Instance.ShowLevelScreen();
				}
			});
		}

		/// <summary>
		/// Resets credit, score and tickets, then retries the level once the panel has closed.
		/// </summary>
		private void ClickRetryLevel()
		{
			Handheld.StopActivityIndicator();
			AdMediator.Instance.DestroyBanner(false);

			ScoreManager.Instance.ResetQueueCredit();
			scoreBoard.ResetHighScore();

			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			_isFadeOut = true;
			ForegroundManager.Instance.ingameUI.ResetTicket(true);

			PanelManager.Instance.CloseCurrentPanel(delegate()
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					PlatformPanelManager.Instance.RetryLevel();
				}
			});
		}

		/// <summary>
		/// Resets credit, score and tickets, then moves to the next level once the panel has
		/// closed.
		/// </summary>
		private void ClickNextLevel()
		{
			Handheld.StopActivityIndicator();
			AdMediator.Instance.DestroyBanner(false);

			ScoreManager.Instance.ResetQueueCredit();
			scoreBoard.ResetHighScore();

			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			_isFadeOut = true;
			ForegroundManager.Instance.ingameUI.ResetTicket(true);

			PanelManager.Instance.CloseCurrentPanel(delegate()
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					PlatformPanelManager.Instance.NextLevel();
				}
			});
		}

		#region Kiip Callback
		/// <summary>
		/// Kiip failures show the buttons so the panel is never left without controls.
		/// </summary>
		private void sessionFailedToStartEvent(string param) {
			Debug.Log("sessionFailedToStartEvent: " + param);
			ToggleInteractiveButtons(true);
		}

		private void sessionStartedEvent() {
			PlatformDebugConsole.Print("sessionStartedEvent");
		}

		private void onSaveMomentFailedEvent(string param) {
			PlatformDebugConsole.Print("onSaveMomentFailedEvent: " + param);
			ToggleInteractiveButtons(true);
		}

		/// <summary>
		/// A saved moment shows a poptart, and buttons return when it is dismissed. A failed save
		/// shows them at once.
		/// </summary>
		private void onSaveMomentFinishedEvent(bool flag) {
			Debug.Log("onSaveMomentFinishedEvent ---- " + flag);
			if (flag)
			{
				Kiip.showPoptart();
			}
			else
			{
				ToggleInteractiveButtons(true);
			}
		}

		/// <summary>
		/// Keeps the reward quantity encrypted until the poptart is dismissed.
		/// </summary>
		private void onContentEvent(Kiip.Content content) {
			Debug.Log("onContentEvent = " + content);
			_ticket = Encryption.Encrypt(kKey1, kKey2, content.quantity);
		}
		
		private void onShowNotificationEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onShowNotificationEvent");
		}
		
		private void onClickNotificationEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onClickNotificationEvent");
		}
		
		private void onDismissNotificationEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onDismissNotificationEvent");
		}
		
		private void onShowModalEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onShowModalEvent");
		}
		
		private void onDismissModalEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onDismissModalEvent");
		}
		
		private void onShowPoptartEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onShowPoptartEvent");
		}
		
		/// <summary>
		/// A pending reward is decrypted and cleared before the popup opens, so a second dismissal
		/// cannot pay it twice. Credit is added and buttons return when the popup closes.
		/// </summary>
		private void onDismissPoptartEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onDismissPoptartEvent");

			if (!string.IsNullOrEmpty(_ticket))
			{
				int tickets = Encryption.DecryptInt(kKey1, kKey2, _ticket);
				_ticket = string.Empty;
				ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] { tickets }, new string[] { Conversion.AddCommas(tickets) }, delegate (string type) {
					ScoreManager.Instance.AddCredit("Rewards", "rewards", tickets);
					ToggleInteractiveButtons(true);
				});
			}
			else
			{
				ToggleInteractiveButtons(true);
			}
		}
		
		private void onVideoShowEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onVideoShowEvent");
		}
		
		private void onVideoDismissEvent() {
			PlatformDebugConsole.Print("Kiip Gameover onVideoDismissEvent");
		}
		#endregion
	}
}
