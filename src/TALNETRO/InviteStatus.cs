/*
 * Shows invite rewards and lets the player either convert tickets into cash or claim the cash
 * balance by email. Init sets the panel type and transition flags, and AddListeners wires the
 * three buttons. OnEnable selects the earned toggle each time the panel appears. Both money
 * actions go through ForegroundManager popups and end in NetworkCommunication: the transfer sends
 * an encrypted ticket count, and the claim uses an email stored in Constants.CASH_DATA.
 * ShowButtons hides the two money buttons for any status other than EARNED.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace TALNETRO {
	public class InviteStatus : Panel {

		#region Variables
		public Toggle earnedButton;
		public Toggle pendingButton;
		public Button backButton;
		public Button paypalButton;
		public Button transferButton;

		private const long kTransferAmount = 10000;
		/// <summary>
		/// Minimum CashBalance, in dollars, that ClickPaypal requires before it opens the cash-out
		/// popup; the refusal message also shows it with two decimals, as "10.00".
		/// </summary>
		private const float kMinCash = 10.0f;
		#endregion

		#region MonoBehaviour callback methods
		
		private void OnEnable()
		{
			OnEnabled();
			// Each time the panel is enabled, earned is forced on and pending off, whatever was
			// selected before.
			earnedButton.isOn = true;
			pendingButton.isOn = false;
		}
		
		private void OnDisable()
		{
			OnDisabled();
		}

		#endregion

		#region Class methods

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.INVITE_STATUS;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			_isSlideInPanel = true;
			InitiliazeTransition();
		}
		
		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}
		
		#endregion
		
		#region Events methods
		
		public override void AddListeners()
		{
			base.AddListeners();
			backButton.onClick.AddListener(ClickBack);
			paypalButton.onClick.AddListener(ClickPaypal);
			transferButton.onClick.AddListener(ClickTransfer);
		}
		
		public override void RemoveListeners()
		{
			backButton.onClick.RemoveAllListeners();
			paypalButton.onClick.RemoveAllListeners();
			transferButton.onClick.RemoveAllListeners();
		}
		
		#endregion
		
		#region Coroutines

		private void ClickTransfer() {
			// While SkipTransactions is true the transfer is refused with an info popup, and
			// nothing is encrypted or sent.
			if (ForegroundManager.Instance.SkipTransactions())
            {
                ForegroundManager.Instance.OpenPopup1Btn(POPUP.TICKET_EARNED, "The wallet is offline for 15 minutes around the draw time. All will be up and running again soon. Good luck tonight!", "Info", "Ok");
                return;
            }
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			ForegroundManager.Instance.ShowLoader(true);
			// The encrypted payload is built from the ticket count at click time, before the
			// confirmation popup; the callback captures and sends this same string.
			string transfer = Encryption.Encrypt("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", Constants.CASH_DATA.CashConstantTicket);
			string constantTicket = Conversion.AddCommas(Constants.CASH_DATA.CashConstantTicket);
			// Two-decimal format, so an amount of 5 is shown as "5.00".
			string constantAmount = string.Format("{0:0.00}", Constants.CASH_DATA.CashConstantAmount);
			ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, "Convert <color=#ffcc00>" + constantTicket + "</color> tickets \ninto <color=#ffcc00>$" + constantAmount + "</color>?", "Convert Tickets", "Ok",
			"Cancel", (string yes) => {
				// Draw points are stored encrypted in PlayerProfile, so they are decrypted with
				// the same password and salt before being compared with the ticket cost.
				long drawPoints = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.DrawPoints);
				if (drawPoints >= Constants.CASH_DATA.CashConstantTicket) {
					// A ticket cost of zero passes the balance check for any balance, so this case
					// is caught here and no transfer is sent.
					if (Constants.CASH_DATA.CashConstantTicket == 0) {
						ForegroundManager.Instance.OpenPopup1Btn(POPUP.VERSION_AVAILABLE, "Sorry we are unable to convert 0 tickets at this time.", "Info", "Ok");
					} else {
						NetworkCommunication.Instance.TransferCash(transfer);
					}
				} else {
					ForegroundManager.Instance.OpenPopup1Btn(POPUP.VERSION_AVAILABLE, "You don't have enough tickets, watch videos or play more games for tickets!", "Info", "Ok");
				}
			});
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			OpenPanel(PANEL.GAME_SELECTION);
		}

		private void ClickPaypal()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			// A balance of 9.99, for example, falls below kMinCash and shows the minimum-balance
			// message instead of the popup.
			if (Constants.CASH_DATA.CashBalance >= kMinCash)
			{
				string[] payMessage = new string[] { "Please enter your Paypal account" + Environment.NewLine + "email address.", "The funds will be deposited within" + Environment.NewLine + "7 days."};
				ForegroundManager.Instance.OpenCashOutPopup(payMessage, "Cashed Out", "Awesome", "Cancel", (string email) => {
					// A valid email is saved into CASH_DATA just before CashClaim, which takes no
					// arguments; empty or invalid input shows the email-fail popup and sends
					// nothing.
					if (!string.IsNullOrEmpty(email) && ValidateEmail(email))
					{
						ForegroundManager.Instance.ShowLoader(true);
						Constants.CASH_DATA.CashEmail = email;
						NetworkCommunication.Instance.CashClaim();
					}
					else {
						ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_invalid"));
					}
				});
			}
			else
			{
				var minCash = string.Format("{0:0.00}", kMinCash);
				ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, "You must have a minimum balance of $" + minCash + " to cash out.", "Info", "Ok");
			}
		}

		#endregion

		#region Inherited methods
		/// <summary>
		/// Back stays visible for every status, while the cash-out and transfer buttons appear only
		/// for EARNED.
		/// </summary>
		public void ShowButtons(INVITE_STATUS status) {
			if (status == INVITE_STATUS.EARNED) {
				backButton.gameObject.SetActive(true);
				paypalButton.gameObject.SetActive(true);
				transferButton.gameObject.SetActive(true);
			} else {
				backButton.gameObject.SetActive(true);
				paypalButton.gameObject.SetActive(false);
				transferButton.gameObject.SetActive(false);
			}
		}

		#endregion
	}
}
