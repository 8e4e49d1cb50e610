/*
 * Runs a sponsored Kiip reward offer after a prize draw and then closes the draw flow. SwitchScene
 * maps the player's last draw credit to a moment name and saves that moment; a finished save shows
 * a poptart, a content event stores the reward quantity encrypted in _ticket, and dismissing the
 * poptart credits those tickets through a popup. Every failure and every finished path ends in
 * EndOffer, which clears the drawing flag and stored winner data, opens game selection and
 * destroys the parent object.
 */
using UnityEngine;

namespace TALNETRO
{
    public class AnimationEvent : MonoBehaviour
    {
        /// <summary>
        /// Key pair for encrypting the reward quantity while it waits in _ticket between the
        /// content event and the poptart dismissal.
        /// </summary>
        private const string kKey1 = "TICKET_KEY_PLACEHOLDER";
        private const string kKey2 = "TICKET_SALT_PLACEHOLDER";
        public Animator glowExplosion;
        /// <summary>
        /// Empty means no reward has arrived; SwitchScene clears it so only the current offer's
        /// quantity can be credited.
        /// </summary>
        private string _ticket = string.Empty;

        /// <summary>
        /// Kiip's events are static, so every handler added here is removed in OnDisable; otherwise
        /// a destroyed object would stay subscribed and be called by later offers.
        /// </summary>
        void OnEnable()
        {
            Kiip.sessionFailedToStartEvent += sessionFailedToStartEvent;
            Kiip.sessionStartedEvent += sessionStartedEvent;

            Kiip.onSaveMomentFailedEvent += onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent += onSaveMomentFinishedEvent;
            Kiip.onContentEvent += onContentEvent;
            Kiip.onShowNotificationEvent += onShowNotificationEvent;
            Kiip.onClickNotificationEvent += onClickNotificationEvent;
            Kiip.onDismissNotificationEvent += onDismissNotificationEvent;
            Kiip.onShowModalEvent += onShowModalEvent;
            Kiip.onDismissModalEvent += onDismissModalEvent;
            Kiip.onShowPoptartEvent += onShowPoptartEvent;
            Kiip.onDismissPoptartEvent += onDismissPoptartEvent;
            Kiip.onVideoShowEvent += onVideoShowEvent;
            Kiip.onVideoDismissEvent += onVideoDismissEvent;
        }


        void OnDisable()
        {
            Kiip.sessionFailedToStartEvent -= sessionFailedToStartEvent;
            Kiip.sessionStartedEvent -= sessionStartedEvent;

            Kiip.onSaveMomentFailedEvent -= onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent -= onSaveMomentFinishedEvent;
            Kiip.onContentEvent -= onContentEvent;
            Kiip.onShowNotificationEvent -= onShowNotificationEvent;
            Kiip.onClickNotificationEvent -= onClickNotificationEvent;
            Kiip.onDismissNotificationEvent -= onDismissNotificationEvent;
            Kiip.onShowModalEvent -= onShowModalEvent;
            Kiip.onDismissModalEvent -= onDismissModalEvent;
            Kiip.onShowPoptartEvent -= onShowPoptartEvent;
            Kiip.onDismissPoptartEvent -= onDismissPoptartEvent;
            Kiip.onVideoShowEvent -= onVideoShowEvent;
            Kiip.onVideoDismissEvent -= onVideoDismissEvent;
        }

        #region SESSION EVENTS
        void sessionFailedToStartEvent(string param)
        {
            Debug.Log("sessionFailedToStartEvent: " + param);

            EndOffer();
        }

        void sessionStartedEvent()
        {
        }
        #endregion

        #region FULLSCREEN EVENTS
        void onSaveMomentFailedEvent(string param)
        {
            Debug.Log("onSaveMomentFailedEvent: " + param);

            EndOffer();
        }

        void onSaveMomentFinishedEvent(bool flag)
        {
            Debug.Log("onSaveMomentFinishedEvent ---- " + flag);

            // A successful save goes on to the poptart; a failed one ends the offer at once.
            if (flag)
            {
                Kiip.showPoptart();
            }
            else
            {
                EndOffer();
            }            
        }

        void onContentEvent( Kiip.Content content )
        {
            Debug.Log("onContentEvent = " + content);
            _ticket = Encryption.Encrypt( kKey1, kKey2, content.quantity);
        }

        void onShowNotificationEvent()
        {
        }

        void onClickNotificationEvent()
        {
        }

        void onDismissNotificationEvent()
        {
        }

        void onShowModalEvent()
        {
        }

        void onDismissModalEvent()
        {
        }

        void onShowPoptartEvent()
        {
        }

        void onDismissPoptartEvent()
        {
            Debug.Log("onDismissPoptartEvent");

            // With a stored reward, the tickets are credited and the offer ends only inside the
            // popup's callback; with none, the offer ends immediately.
            if (!string.IsNullOrEmpty(_ticket))
            {
                int tickets = Encryption.DecryptInt(kKey1, kKey2, _ticket);

                ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] {tickets}, new string[] { Conversion.AddCommas(tickets) }, delegate (string type)
                {
                    ScoreManager.Instance.AddCredit("Rewards", "rewards", tickets);
                    EndOffer();
                });
            }
            else
            {
                EndOffer(); 
            }
        }

        void onVideoShowEvent()
        {
        }

        void onVideoDismissEvent()
        {
        }
        #endregion

		public void SwitchScene()
		{
            ForegroundManager.Instance.ShowLoader(true);
            _ticket = string.Empty;

            // Buckets the last draw credit into a moment name by lower bounds: below 1 gives
            // ticket_0, 7,500 falls in 5,000 to 9,999 and gives ticket_5K, and 100,000 or more
            // gives ticket_100K.
            long prizeDrawn = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LastDrawCredit);
            
            if (prizeDrawn < 1L)
            {                
                Kiip.saveMoment("ticket_0");
            }
            else if (prizeDrawn >= 1L && prizeDrawn < 1000L)
            {                
                Kiip.saveMoment("ticket_1");
            }
			else if (prizeDrawn >= 1000L && prizeDrawn < 5000L)
            {                
                Kiip.saveMoment("ticket_1K");
            }
			else if (prizeDrawn >= 5000L && prizeDrawn < 10000L)
            {                
				Kiip.saveMoment("ticket_5K");
            }
			else if (prizeDrawn >= 10000L && prizeDrawn < 20000L)
            {                
				Kiip.saveMoment("ticket_10K");
            }
			else if (prizeDrawn >= 20000L && prizeDrawn < 50000L)
            {                
				Kiip.saveMoment("ticket_20K");
            }
			else if (prizeDrawn >= 50000L && prizeDrawn < 100000L)
            {                
				Kiip.saveMoment("ticket_50K");
            }
			else 
            {                
				Kiip.saveMoment("ticket_100K");
            }
		}

        void EndOffer()
        {            		
			// Single exit for every path: clearing the drawing flag stops
			// BigTalnetroVortex.Update, and deleting the winner and charity keys makes the next
			// reveal fall back to its defaults.
			Constants.IS_DRAWING = false;
			ForegroundManager.Instance.stripPanel.ShowDrawMessage();

            PlayerPrefs.DeleteKey("BigTimeWinnerFirstName");
            PlayerPrefs.DeleteKey("BigTimeWinnerLastName");
            PlayerPrefs.DeleteKey("BigTimeWinnerPrize");

            PlayerPrefs.DeleteKey("BigTimeWinnerCharityFirstName");
            PlayerPrefs.DeleteKey("BigTimeWinnerCharityLastName");
            PlayerPrefs.DeleteKey("BigTimeWinnerCharityPrize");
            PlayerPrefs.DeleteKey("BigTimeWinnerCharityEnable");
                
			PanelManager.Instance.OpenPanel(PANEL.GAME_SELECTION);
            // Destroying the parent hierarchy disables this component, so OnDisable runs and
            // unsubscribes from Kiip.
            Destroy (transform.parent.gameObject);
		}

        public void ShowGlow()
        {            
            // Plays the short glow state on the Animator assigned in the inspector.
            glowExplosion.Play("Glow_ExplosionShort");
        }
    }
}
