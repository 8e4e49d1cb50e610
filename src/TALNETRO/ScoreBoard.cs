/*
 * Runs a staged score reveal on an Animator. Init loads the round's tickets and scores into
 * TotalScore, works out the bonus-adjusted total and shows it in the text field. PlayStep raises
 * the animator's "Step" integer and plays the matching "Open" clip, calling WaitForAnimation when
 * the clip ends. WaitForNextStep and UpdateLevelSlider pause briefly and then call PlayStep again;
 * at step 1, WaitForNextStep also plays the ticket sound, particles and fly-to-bar effect.
 * Reaching the final step raises the static onScoreUpdate event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
	[RequireComponent(typeof(Animator))]
	public class ScoreBoard : MonoBehaviour 
	{
		public delegate void OnScoreUpdate();
		public static event OnScoreUpdate onScoreUpdate;


		private const float WAIT_TIME = .25f;
		private const int MAX_STEP = 3;

		public Animator myAnimator;

		public AutoActiveParticle scoreParticle;
		public string particleName;
		public AutoUpdateTextField autoUpdateText;

		public LevelSlider levelSlider;

		public TotalScore totalScore;

        private int _step;
        private long _inGameTickets;
        private long _inGameScores;
        private long _inGameScoreTickets;
        private long _inGameLastGameScore;
        private long _inGameLastGameScoreTickets;
        private long _inGameAddedTicket;
        private long _inGameTotalScores;
        private long _inGameLastTotalScores;
        /// <summary>
        /// Starts at -1 and goes back to -1 in ResetHighScore, so CharacterBonusTicket reads -1
        /// until Init computes it.
        /// </summary>
        private long _characterBonusTickets = -1;

        private Camera _uiCamera;
		
		public long CharacterBonusTicket
		{
			get
			{
				return _characterBonusTickets;
			}
		}

		/// <summary>
		/// Returns the bonus-adjusted total computed in Init, not a raw ticket count.
		/// </summary>
		public long totalTickets
		{
			get
			{
				return _inGameTotalScores;
			}
		}

		/// <summary>
		/// The particle is found in this order: the inspector reference, then the first
		/// AutoActiveParticle (inactive ones included) under the named object, then the
		/// ForegroundManager default. It is switched off so it only shows at step 1.
		/// </summary>
		private void Awake()
		{
			if(scoreParticle == null)
			{
				GameObject go = GameObject.Find(particleName);
				if(go != null)
				{
					scoreParticle = go.GetComponentsInChildren<AutoActiveParticle>(true)[0];
				}
			}

			if(scoreParticle == null)
			{
				scoreParticle = ForegroundManager.Instance.ticketParticleScore;
			}

			if(scoreParticle != null)
			{
				scoreParticle.ToggleParticle(false);
			}

			if(_uiCamera == null)
			{
				GameObject go = GameObject.Find("Midground/MidgroundCamera");
				if(go != null)
				{
					_uiCamera = go.GetComponent<Camera>();
				}
			}
		}

		public void ResetHighScore()
		{
			_step = 0;
			_inGameTickets = 0;
			_inGameScores = 0;
			_inGameScoreTickets = 0;
			_inGameLastGameScore = 0;
			_inGameLastGameScoreTickets = 0;
			_inGameAddedTicket = 0;
			_inGameTotalScores = 0;
			_inGameLastTotalScores = 0;
			_characterBonusTickets = -1;
		}
		
		public void Init(long ingameTicket, long ingameScoreTickets, long ingameScore)
		{
			_step = 0;
			
			myAnimator.SetInteger("Step", _step);
			
			_inGameTickets = ingameTicket;
			_inGameScores = ingameScore;
			_inGameScoreTickets = ingameScoreTickets;
			
			// Last-game values are only overwritten by non-zero input, so a zero-score round keeps
			// the previous round for PlayLastTotalScore.
			if(_inGameScores != 0)
			{
				_inGameLastGameScore = _inGameScores;
			}
			
			if(_inGameScoreTickets != 0)
			{
				_inGameLastGameScoreTickets = _inGameScoreTickets;
			}
			
			totalScore.Init(_inGameScores, _inGameScoreTickets);
			
			long continuousScoreTickets = totalScore.allTickets + _inGameTickets;
			
			// Each part is rounded up separately. Example: allTickets 100 with BonusScores 1.5
			// gives 150, and 10 in-game tickets with BonusTickets 1.2 gives 12, so the total is
			// 162. That makes the character bonus 162 - 110 = 52.
			_inGameTotalScores = (Mathf.CeilToInt(totalScore.allTickets * PlayerProfile.BonusScores) + Mathf.CeilToInt(_inGameTickets * PlayerProfile.BonusTickets));
			_inGameAddedTicket = _inGameTotalScores - _inGameScoreTickets;
			
			_characterBonusTickets = _inGameTotalScores - continuousScoreTickets;
			
			autoUpdateText.UpdateAverageTicket(_inGameAddedTicket, false);
			
			// The last total is saved only when both it and allTickets are non-zero.
			if(_inGameTotalScores != 0 && totalScore.allTickets != 0)
			{
				_inGameLastTotalScores = _inGameTotalScores;
			}
			
			levelSlider.Init();
		}
		
		public void WaitForNextStep()
		{
			if(_step == 1)
			{
				AudioManager.Play
					(
						"Audio/SFX/Shell/Ticket",
						SoundType.SFX,
						.5f,
						null,
						false,
						false,
						false,
						2f,
						2f,
						1f
					);
				
				scoreParticle.ToggleParticle(true);
				
				autoUpdateText.UpdateAverageTicket(_inGameTotalScores, true);
				
				totalScore.HideBooster();
				
				if(_uiCamera == null)
				{
					GameObject go = GameObject.Find("Midground/MidgroundCamera");
					if(go != null)
					{
						_uiCamera = go.GetComponent<Camera>();
					}
				}
				
				Vector3 screenPos = Vector3.zero;
				
				if(_uiCamera != null)
				{
					screenPos = _uiCamera.WorldToScreenPoint(totalScore.totalTicket.transform.position);
				}
				else
				{
					screenPos = ForegroundManager.Instance.GetScreenPosFromParticleCamera(totalScore.totalTicket.transform.position);
				}

				// At most three tickets fly, all starting at the same screen point. A total of 7
				// gives three positions, while a total of 0 or 1 gives a single-element array.
				long ticketNeedToSpawn = (long)Mathf.Min(_inGameTotalScores, 3f);
				Vector3[] ticketScreenPositions = null;
				if(ticketNeedToSpawn > 1)
				{
					ticketScreenPositions = new Vector3[ticketNeedToSpawn];

					for(int i = 0; i < ticketNeedToSpawn; i++)
					{
						ticketScreenPositions[i] = screenPos;
					}
				}
				else
				{
					ticketScreenPositions = new Vector3[]{screenPos};
				}
				
				// The fly effect is skipped for a zero total. Its callback refreshes the online
				// bar after the tickets land.
				if(totalTickets != 0)
				{
					ForegroundManager.Instance.PlayFlyTicketToStripBar(ticketScreenPositions, 
						() => 
						{
							ForegroundManager.Instance.stripPanel.UpdateOnlineBar();
						}
					);
				}

				// Coroutines cannot start on an inactive object, so if it is inactive the sequence
				// stops at this step.
				if(gameObject.activeSelf)
				{
					StartCoroutine(WaitForTime(WAIT_TIME));
				}
			}
			else
			{
				if(gameObject.activeSelf)
				{
					StartCoroutine(WaitForTime(WAIT_TIME));
				}
			}
		}

		public void UpdateLevelSlider()
		{
			levelSlider.UpdateLevelBar(true);
			ForegroundManager.Instance.stripPanel.UpdateTicketOnly(false);
			ForegroundManager.Instance.stripPanel.UpdateLevelBar();

			if(gameObject.activeSelf)
			{
				StartCoroutine(WaitForTime(.5f));
			}
		}

		/// <summary>
		/// Hides the particle before advancing, so the step 1 burst lasts only the wait time.
		/// </summary>
		private IEnumerator WaitForTime(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			scoreParticle.ToggleParticle(false);

			PlayStep();
		}

		/// <summary>
		/// Example: from step 2 the count becomes 3 and "Open3" plays. From step 3 it becomes 4,
		/// which is past MAX_STEP, so it resets to 0 with no animation.
		/// </summary>
		public void PlayStep()
		{
			_step++;
			
			if(_step <= MAX_STEP)
			{
				string animationClipName = "Open" + _step;
				
				myAnimator.SetInteger("Step", _step);
				
				TimeManager.Instance.AnimatorDelayed(myAnimator, animationClipName, WaitForAnimation, true);
			}
			else
			{
				_step = 0;
			}
		}
		
		/// <summary>
		/// Jumps straight to the final step using the previous round's values. It starts no clip,
		/// so onScoreUpdate is not raised here.
		/// </summary>
		public void PlayLastTotalScore()
		{
			_step = MAX_STEP;
			
			totalScore.Init(_inGameLastGameScore, _inGameLastGameScoreTickets);
			
			totalScore.HideBooster();
			
			autoUpdateText.UpdateAverageTicket(_inGameLastTotalScores, true);
			
			myAnimator.SetInteger("Step", _step);
		}
		
		private void WaitForAnimation()
		{
			if(_step == MAX_STEP)
			{
				if(onScoreUpdate != null)
				{
					onScoreUpdate();
				}
			}
		}
	}
}
