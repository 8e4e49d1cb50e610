/*
 * Drives one tab of the invite-status screen: on enable it asks the server for either the earned
 * list or the pending-referral list and hands the returned JSON to InviteStatusContent, switching
 * between the list view and a placeholder. Event subscriptions are added in OnEnable and removed
 * in OnDisable, chosen by the tab type. A fetched list is reused across tab switches until the tab
 * has been disabled LOAD_TIME times or, for the pending tab, until Constants.NEED_PENDING_UPDATE
 * is set. The earned tab also reacts to cash claims and ticket transfers by updating balances and
 * refetching.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class InviteStatusToggle : MonoBehaviour
    {
        /// <summary>
        /// Number of disables after which the next enable forces a refetch.
        /// </summary>
        private const int LOAD_TIME = 5;

        public GameObject listObject;
        public GameObject defaultObject;
        public InviteStatusContent content;
        public INVITE_STATUS type;
        public Text balance;
        public Text processing;
        public Text cashedout;

        /// <summary>
        /// True while a refetch started by a ticket transfer is in flight, so its result or failure
        /// hides the loader.
        /// </summary>
        private bool _isReload;
        private bool _isLoaded;
        /// <summary>
        /// Disables counted since the last forced reload.
        /// </summary>
        private int count;
        /// <summary>
        /// Looked up among the parents in Awake; OnEnable uses it without a check, so a parent
        /// InviteStatus must exist.
        /// </summary>
        private InviteStatus _panel;

        #region Unity
		private void Awake ()
        {
            _panel = GetComponentInParent<InviteStatus>();
            count = 0;
            _isLoaded = false;
            _isReload = false;
		}

        private void OnEnable()
        {
            if (this.gameObject.activeSelf == true)
            {
                _panel.ShowButtons(type);
                // count grows in OnDisable, so the enable that follows the fifth disable resets it
                // and clears _isLoaded to force a refetch.
                if (count >= LOAD_TIME)
                {
                    count = 0;
                    _isLoaded = false;
                }

                if (type == INVITE_STATUS.EARNED)
                {
                    if (!_isLoaded)
                    {
                        // _isLoaded is set before the reply arrives, so enabling again while the
                        // request is pending does not send another.
                        _isLoaded = true;
                        _isReload = false;
                        ForegroundManager.Instance.ShowLoader(true, false);
                        NetworkCommunication.Instance.GetEarnedList();

                        NetworkCommunication.Instance.GetUserInfo();
                    }

                    // Subscriptions happen on every enable even when nothing is requested, so late
                    // replies still reach this tab.
                    NetworkCommunication.OnEarnedListSucceed += this.OnSucceed;
                    NetworkCommunication.OnEarnedListFailed += this.OnFailed;
                    StripPanel.onUpdateCash += this.OnUpdateCash;

                    NetworkCommunication.OnCashClaim += this.HandleOnCashClaim;
                    NetworkCommunication.OnTransferTicket += this.HandleOnTransferTicket;
                }
                else
                {
                    // The pending-update flag is consumed here and forces a refetch of the pending
                    // list.
                    if (_isLoaded && Constants.NEED_PENDING_UPDATE)
                    {
                        Constants.NEED_PENDING_UPDATE = false;
                        _isLoaded = false;
                    }

                    if (!_isLoaded)
                    {
                        NetworkCommunication.Instance.GetPendingReferralList();
                    }

                    NetworkCommunication.OnPendingListSucceed += this.OnSucceed;
                    NetworkCommunication.OnPendingListFailed += this.OnFailed;
                }
            }
        }

        private void OnDisable()
        {
            if (type == INVITE_STATUS.EARNED)
            {
                NetworkCommunication.OnEarnedListSucceed -= this.OnSucceed;
                NetworkCommunication.OnEarnedListFailed -= this.OnFailed;
                StripPanel.onUpdateCash -= this.OnUpdateCash;

                NetworkCommunication.OnCashClaim -= this.HandleOnCashClaim;
                NetworkCommunication.OnTransferTicket -= this.HandleOnTransferTicket;
            }
            else
            {
                NetworkCommunication.OnPendingListSucceed -= this.OnSucceed;
                NetworkCommunication.OnPendingListFailed -= this.OnFailed;
            }

            count++;
        }
        #endregion

        /// <summary>
        /// A successful claim refreshes the cash data and balance labels; a failure hides the
        /// loader and opens the error dialog.
        /// </summary>
        private void HandleOnCashClaim(bool success)
        {
            if (success)
            {
                Constants.CASH_DATA.UpdateCashData();
                OnUpdateCash(true);
            }
            else
            {
                ForegroundManager.Instance.HideLoader();
                ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"),
                                                                            null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        private void HandleOnTransferTicket(bool success)
        {
            if (success)
            {
                // Decrypts the stored ticket count, subtracts CashConstantTicket and stores the
                // re-encrypted value in the profile and offline cache: 500 tickets with a constant
                // of 100 leave 400. Cash balance then grows by CashConstantAmount.
                long currentTickets = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints) - Constants.CASH_DATA.CashConstantTicket;
                PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, currentTickets);
                OfflineCache.Instance.Data.DrawPoints = PlayerProfile.DrawPoints;
                OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);

                Constants.CASH_DATA.AddCashBalance(Constants.CASH_DATA.CashConstantAmount);
                OnUpdateCash(true);
                ForegroundManager.Instance.ShowLoader(true, false);
                // Marks the earned-list refetch so OnSucceed or OnFailed hides the loader shown
                // here.
                _isReload = true;
                NetworkCommunication.Instance.GetEarnedList();
            }
            else
            {
                ForegroundManager.Instance.HideLoader();
            }
        }

        /// <summary>
        /// Label fields left unassigned are skipped; the loader is hidden whether or not success is
        /// true.
        /// </summary>
        private void OnUpdateCash(bool success)
        {
            if (success)
            {
                if (balance != null)
                {
                    balance.text = "$ " + string.Format("{0:0.00}", Constants.CASH_DATA.CashBalance);
                }
                if (processing != null)
                {
                    processing.text = "$ " + string.Format("{0:0.00}", Constants.CASH_DATA.PendingBalance);
                }
                if (cashedout != null)
                {
                    cashedout.text = "$ " + string.Format("{0:0.00}", Constants.CASH_DATA.CashedOutBalance);
                }
            }
            ForegroundManager.Instance.HideLoader();
        }

        private void OnSucceed(string data)
        {
            _isLoaded = true;
            // "[]" is treated as an empty list. A non-empty list is shown and filled; the loader
            // is hidden after a reload or for the pending tab.
            if (data != "[]")
            {
                listObject.SetActive(true);
                defaultObject.SetActive(false);
                content.LoadItem(type, data);
                if(_isReload)
				{
					_isReload = false;
					ForegroundManager.Instance.HideLoader();
				}
				else if(type == INVITE_STATUS.PENDING)
				{
					ForegroundManager.Instance.HideLoader();
				}
            }
			else if(type == INVITE_STATUS.PENDING)
			{
				defaultObject.SetActive(true);
				listObject.SetActive(false);
				ForegroundManager.Instance.HideLoader();
			}
            else
            {
                // An empty earned list keeps the list view and refreshes the balances, which also
                // hides the loader.
                listObject.SetActive(true);
                defaultObject.SetActive(false);
                OnUpdateCash(true);
            }
        }

        /// <summary>
        /// Failure shows the placeholder; _isLoaded is cleared only when the network listener
        /// reports no connection, so the next enable retries.
        /// </summary>
        private void OnFailed()
        {
            Debug.Log("Failed");
            defaultObject.SetActive(true);
            listObject.SetActive(false);

            if (_isReload)
            {
                _isReload = false;
                ForegroundManager.Instance.HideLoader();
            }

            if (!NetworkListener.Instance.Connected)
            {
                _isLoaded = false;
            }
        }
    }

}
