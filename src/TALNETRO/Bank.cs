/*
 * Moves tickets between the player's draw points and the bank balance. Deposit or Withdraw sets
 * the mode and enables the 100, 1000 and 10000 amount buttons. An amount click runs
 * ClickSendingData, which checks the balance, may shrink a withdrawal to what the bank holds, and
 * sends the request to NetworkCommunication. The OnBankDeposit and OnBankWithdraw events,
 * subscribed only while the panel is enabled, play a flying ticket animation and then write the
 * new draw points to the profile and the offline cache. Amounts and balances are kept as encrypted
 * strings and decrypted only to compare or add, and _isClicked blocks new requests until
 * FinishClick runs from a response handler or popup callback.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace TALNETRO
{
	public class Bank : Panel
	{
		public Transform ticketPosition;

		public Button BackButton;
		public Button Deposit;
		public Button Withdraw;

		public Button N100;
		public Button N1K;
		public Button N10K;

		/// <summary>
		/// Amount button tints: DefaultColor while the buttons are off, then DepositColor or
		/// WithdrawColor depending on the mode.
		/// </summary>
		public Color DepositColor = Color.white;
		public Color WithdrawColor = Color.white;
		public Color DefaultColor = Color.white;

		public BankProgress BankContent;

		[SerializeField]
		private AnimatedImageUI _door;

		private Image _n100;
		private Image _n1K;
		private Image _n10K;

		private bool _isWithdraw;

		/// <summary>
		/// Set while a request or its popup is pending. ClickSendingData ignores amount clicks
		/// until FinishClick clears it.
		/// </summary>
		private bool _isClicked;

		private Camera _uiCamera;

		/// <summary>
		/// Encrypted balance read when the last amount was clicked: bank tickets for a withdrawal,
		/// draw points for a deposit.
		/// </summary>
		private string _lastTicket;

		/// <summary>
		/// Encrypted amount of the pending request. The response handlers decrypt it again to apply
		/// the change.
		/// </summary>
		private string _amount;

		private void OnEnable()
		{
			OnEnabled();

			// Resets the pending amount to an encrypted 0 and switches the amount buttons off
			// until Deposit or Withdraw is chosen.
			_amount = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);

			if(_n100 == null)
			{
				_n100 = N100.GetComponent<Image>();
			}
			if(_n1K == null)
			{
				_n1K = N1K.GetComponent<Image>();
			}
			if(_n10K == null)
			{
				_n10K = N10K.GetComponent<Image>();
			}
			if(_uiCamera == null)
			{
				// The midground camera turns ticketPosition into a screen point, which is where
				// the flying ticket animation starts.
				GameObject _uiCameraObj = GameObject.Find("Midground/MidgroundCamera");
				if(_uiCameraObj != null)
				{
					_uiCamera = _uiCameraObj.GetComponent<Camera>();
				}
			}
			EnableAmountButtons(false);

			// Subscribed here and removed in OnDisable, so responses reach the panel only while it
			// is shown.
			NetworkCommunication.OnBankDeposit += OnBankDeposit;
			NetworkCommunication.OnBankWithdraw += OnBankWithdraw;
		}

		private void OnDisable()
		{
			NetworkCommunication.OnBankDeposit -= OnBankDeposit;
			NetworkCommunication.OnBankWithdraw -= OnBankWithdraw;

			OnDisabled();
			// The door animation is put back on its first frame so the next visit starts from it.
			_door.SetSpriteFrame(0);
		}

		/// <summary>
		/// On success the draw points are read when the response arrives. After the ticket flies to
		/// the bank, the deposit is subtracted from that value (5000 with a 1000 deposit gives
		/// 4000), shown as a negative strip change, and saved to the profile and the offline cache.
		/// Failure only releases the buttons.
		/// </summary>
		private void OnBankDeposit(bool success)
		{
			if(success)
			{
				long ticket = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints);
				Vector3 posStart = _uiCamera.WorldToScreenPoint(ticketPosition.position);
				ForegroundManager.Instance.PlayFlyTicketToBank(posStart, () => 
				{
						long amount = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _amount);
						ForegroundManager.Instance.stripPanel.AddVisualTicketDisplayNoParticle(-amount, true);
						BankContent.UpdateBankTickets(true, _amount, false);
						long newTickets = ticket - amount;
						PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, newTickets);

						// write ticket to cache
						OfflineCache.Instance.Data.DrawPoints = PlayerProfile.DrawPoints;
						OfflineCache.Instance.Save("bigtime-offline");

						FinishClick();
				});
			}
			else
			{
				FinishClick();
			}
		}

		/// <summary>
		/// Mirrors OnBankDeposit. After the ticket flies to the strip bar, the withdrawn amount is
		/// added to the draw points read at response time (300 plus 2500 gives 2800).
		/// </summary>
		private void OnBankWithdraw(bool success)
		{
			if(success)
			{
				long ticket = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints);
				Vector3 posFly = _uiCamera.WorldToScreenPoint(ticketPosition.position);
				ForegroundManager.Instance.PlayFlyTicketToStripBar(new Vector3[]{posFly}, () => 
				{
						long amount = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _amount);
						ForegroundManager.Instance.stripPanel.AddVisualTicketDisplay(amount, true);
						BankContent.UpdateBankTickets(false, _amount, true);
						long newTickets = ticket + amount;
						PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, newTickets);

						// write ticket to cache
						OfflineCache.Instance.Data.DrawPoints = PlayerProfile.DrawPoints;
						OfflineCache.Instance.Save("bigtime-offline");

						FinishClick();
				});
			}
			else
			{
				FinishClick();
			}
		}

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.BANK;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			_isSlideInPanel = true;
			InitiliazeTransition();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
			// Shows the bank view with a zero change before the door animation starts.
			BankContent.UpdateBankTickets(false, Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0), false);
			_door.StartUpdate();
		}

		public override void AddListeners()
		{
			base.AddListeners();
			BackButton.onClick.AddListener(ClickBackButton);
			Deposit.onClick.AddListener(ClickDeposit);
			Withdraw.onClick.AddListener(ClickWithdraw);
			N100.onClick.AddListener(ClickSendingData100);
			N1K.onClick.AddListener(ClickSendingData1K);
			N10K.onClick.AddListener(ClickSendingDataAll);
		}

		public override void RemoveListeners()
		{
			BackButton.onClick.RemoveAllListeners();
			Deposit.onClick.RemoveAllListeners();
			Withdraw.onClick.RemoveAllListeners();
			N100.onClick.RemoveAllListeners();
			N1K.onClick.RemoveAllListeners();
			N10K.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Off resets all three tints to DefaultColor, while on plays the touch sound and tints by
		/// the current mode. The Button components' enabled flag follows isEnable. This is separate
		/// from interactable, which ClickSendingData and FinishClick use.
		/// </summary>
		private void EnableAmountButtons(bool isEnable)
		{
			if(!isEnable)
			{
				_n100.color = DefaultColor;
				_n1K.color = DefaultColor;
				_n10K.color = DefaultColor;
			}
			else
			{
				ForegroundManager.Instance.PlayTouchEffectForwardSound();
				if(_isWithdraw)
				{
					_n100.color = WithdrawColor;
					_n1K.color = WithdrawColor;
					_n10K.color = WithdrawColor;
				}
				else
				{
					_n100.color = DepositColor;
					_n1K.color = DepositColor;
					_n10K.color = DepositColor;
				}
			}
			N100.enabled = isEnable;
			N1K.enabled = isEnable;
			N10K.enabled = isEnable;
		}

		private void ClickBackButton()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			BankContent.HideTickets();
			OpenPanel(PANEL.GAME_SELECTION);
		}

		private void ClickDeposit()
		{
			if(MiniGameProperties.Instance.DeemphasizedUI())
			{
				DeemphasizedUIManager.Instance.SlideInCurrentUIs(1.0f);
			}

			_isWithdraw = false;
			EnableAmountButtons(true);
		}

		private void ClickWithdraw()
		{
			if(MiniGameProperties.Instance.DeemphasizedUI())
			{
				DeemphasizedUIManager.Instance.SlideInCurrentUIs(1.0f);
			}

			_isWithdraw = true;
			EnableAmountButtons(true);
		}

		private void ClickSendingData100()
		{
			if(MiniGameProperties.Instance.DeemphasizedUI())
			{
				DeemphasizedUIManager.Instance.SlideInCurrentUIs(1.0f);
			}

			string encrypted = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 100);
			ClickSendingData(encrypted);
		}

		private void ClickSendingData1K()
		{
			if(MiniGameProperties.Instance.DeemphasizedUI())
			{
				DeemphasizedUIManager.Instance.SlideInCurrentUIs(1.0f);
			}

			string encrypted = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 1000);
			ClickSendingData(encrypted);
		}

		private void ClickSendingDataAll()
		{
			if(MiniGameProperties.Instance.DeemphasizedUI())
			{
				DeemphasizedUIManager.Instance.SlideInCurrentUIs(1.0f);
			}

			string encrypted = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 10000);
			ClickSendingData(encrypted);
		}

		private void ClickSendingData(string amount)
		{
			// During the draw window no request is sent and _isClicked stays unchanged.
			if(ForegroundManager.Instance.SkipTransactions())
			{
				ForegroundManager.Instance.OpenPopup1Btn(POPUP.TICKET_EARNED, "The bank is offline for 15 minutes around the draw time. All will be up and running again soon. Good luck tonight!", "Info", "Ok");
				return;
			}

			if(!_isClicked)
			{
				ForegroundManager.Instance.PlayTouchEffectForwardSound();
				_amount = amount;
				N100.interactable = false;
				N1K.interactable = false;
				N10K.interactable = false;
				_isClicked = true;

				// The source balance depends on the mode: withdrawals come from the bank, deposits
				// from the draw points.
				if(_isWithdraw)
				{
					_lastTicket = PlayerProfile.BankTickets;
				}
				else
				{
					_lastTicket = PlayerProfile.DrawPoints;
				}

				long ticket = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _lastTicket);
				// An empty source shows a popup, and closing it calls FinishClick.
				if(ticket == 0)
				{
					if(_isWithdraw)
					{
						string message = LanguageManager.Instance.GetTextValue("TALNETRO.Text.NoTicketInBank");
						ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, message, "Info", "Ok", (string obj) =>
						{
							FinishClick();
						});
					}
					else
					{
						string message = LanguageManager.Instance.GetTextValue("TALNETRO.Text.NotEnoughTicketInBank");
						ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, message, "Info", "Ok", (string obj) =>
						{
							FinishClick();
						});
					}
					return;
				}

				long tmpAmount = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _amount);
				// A withdrawal larger than the bank balance is reduced to the whole balance, so
				// asking for 10000 with 2500 in the bank sends 2500. A deposit larger than the
				// draw points is refused with a popup.
				if(tmpAmount > ticket)
				{
					if(_isWithdraw)
					{
						_amount = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, ticket);

						// With no connection, CheckConnectionWithCallback checks again in its
						// callback. If the device is still offline, a no-internet popup releases
						// the buttons when closed.
						if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
						{
							NetworkCommunication.Instance.WithDrawBank(_amount);
						}
						else
						{
							NetworkCommunication.Instance.CheckConnectionWithCallback(delegate (){
								if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
								{
									NetworkCommunication.Instance.WithDrawBank(_amount);
								}
								else
								{
									ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, (string type) =>
										{
											FinishClick();
										});
								}
							});
						}
					}
					else
					{
						string message = LanguageManager.Instance.GetTextValue("TALNETRO.Text.NotEnoughTicketInBank");
						ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, message, "Info", "Ok", (string obj) =>
						{
							FinishClick();
						});
					}
				}
				else
				{
					if(_isWithdraw)
					{
						if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
						{
							NetworkCommunication.Instance.WithDrawBank(_amount);
						}
						else
						{
							NetworkCommunication.Instance.CheckConnectionWithCallback(delegate (){
								if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
								{
									NetworkCommunication.Instance.WithDrawBank(_amount);
								}
								else
								{
									ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, (string type) =>
										{
											FinishClick();
										});
								}
							});
						}
					}
					else
					{
						// Deposits within the balance follow the same connect, retry or popup path
						// as withdrawals.
						if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
						{
							NetworkCommunication.Instance.DepositBank(_amount);
						}
						else
						{
							NetworkCommunication.Instance.CheckConnectionWithCallback(delegate (){
								if(NetworkListener.Instance.AbleToConnectWithNetwork(false))
								{
									NetworkCommunication.Instance.DepositBank(_amount);
								}
								else
								{
									ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, (string type) =>
										{
											FinishClick();
										});
								}
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Releases the guard and makes the amount buttons clickable again. The mode and the tints
		/// are left as they are.
		/// </summary>
		private void FinishClick()
		{
			_isClicked = false;
			N100.interactable = true;
			N1K.interactable = true;
			N10K.interactable = true;
		}
	}
}
