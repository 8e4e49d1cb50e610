/*
 * Fills one row of an invite or earnings list, building on ImageLoader for the user name, avatar
 * and loading indicators. The first SetupInfo overload shows an invited friend with their ticket
 * amount and the fixed cash amount from Constants, marked pending or signed by status. The second
 * overload shows an earnings entry whose type code selects a referral row with an avatar, a ticket
 * conversion row or a bonus prize row. Each overload sets the positions and visibility of the
 * shared widgets itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class ReferralItem : ImageLoader
    {
        #region Constants

        /// <summary>
        /// Localization key prefix; "NoSigned" or "Signed" is appended for the status line.
        /// </summary>
        private const string KEY = "TALNETRO.Main.INVITE_FRIENDS.";

        #endregion Constants

        #region Serializable Fields

        public GameObject earnedTicket;
        public GameObject pendingTicket;
        public GameObject imagePrize;
        public GameObject imageDollars;

        public LocalizedTextUI infoText;
        public Text ticketAmount;
        public Text cashAmount;

        #endregion Serializable Fields

        #region Private Variables
        /// <summary>
        /// Top leaves room for the info text beneath the name; middle is used when the info text is
        /// hidden.
        /// </summary>
        private readonly Vector3 _userTop = new Vector3(220f,  -60f, 0f);
        private readonly Vector3 _userMiddle = new Vector3(220f, -110f, 0f);
        private readonly Vector3 _cashBottom = new Vector3(-235f, -154.5f, 0f);
        private readonly Vector3 _cashMiddle = new Vector3(-235f, -110f, 0f);

        #endregion Private Variables

        #region Public Methods

        public void SetupInfo(INVITE_STATUS status, LanlaTix.InviteData data)
        {
            ticketAmount.gameObject.SetActive(true);
            // Shows the ticket count as formatted by Conversion.AddCommas.
            ticketAmount.text = Conversion.AddCommas(data.amount);

            cashAmount.gameObject.transform.localPosition = _cashBottom;
            if (cashAmount != null)
            {
                // Formats to two decimals, so an amount of 5 becomes "$ 5.00".
                cashAmount.text = "$ " + string.Format("{0:0.00}", Constants.CASH_DATA.CashConstantAmount);
            }

            userName.transform.localPosition = _userTop;
            CheckingName(data.fullName, 26);

            //SetPrize
            imagePrize.SetActive(false);
            imageDollars.SetActive(false);

            infoText.gameObject.SetActive(true);

            // Any status other than PENDING is shown as signed, with an earned ticket.
            if (status == INVITE_STATUS.PENDING)
            {
                infoText.UpdateKey(KEY + "NoSigned");

                earnedTicket.SetActive(false);
                pendingTicket.SetActive(true);
            }
            else
            {
                infoText.UpdateKey(KEY + "Signed");

                earnedTicket.SetActive(true);
                pendingTicket.SetActive(false);
            }

            // Invites pass two empty strings here, while earned referral rows pass data.baseFbId
            // as the second argument.
            CheckingLoadImage(string.Empty, string.Empty);
        }

        /// <summary>
        /// Type codes other than 1, 3 and 4 change only the cash text and its position, leaving the
        /// other widgets as an earlier call left them.
        /// </summary>
        public void SetupInfo(LanlaTix.EarnedList data)
        {
            // Earnings rows show only cash, so the ticket count is hidden and the cash text is
            // centred vertically.
            ticketAmount.gameObject.SetActive(false);
            cashAmount.gameObject.transform.localPosition = _cashMiddle;

            if (cashAmount != null)
            {
                // For example, an amount of 12.5 is shown as "$ 12.50".
                cashAmount.text = "$ " + string.Format("{0:0.00}", data.amount);
            }
            //type Refferel = 1
            if (data.type == 1)
            {
                infoText.gameObject.SetActive(true);
                userName.transform.localPosition = _userTop;

                //SetPrize
                imagePrize.SetActive(false);
                imageDollars.SetActive(false);

                CheckingName(data.fullName, 26);

                infoText.UpdateKey(KEY + "Signed");

                earnedTicket.SetActive(true);
                pendingTicket.SetActive(false);
                CheckingLoadImage(string.Empty, data.baseFbId);
            }
            //type Converted to cash = 3
            else if (data.type == 3)
            {
                // Conversion rows have no user, so the avatar's parent and the placeholder and
                // loading images are hidden.
                userImage.transform.parent.gameObject.SetActive(false);
                infoText.gameObject.SetActive(false);
                userName.transform.localPosition = _userMiddle;

                userName.text = "Ticket Conversion";

                imageDefault.SetActive(false);
                loading.SetActive(false);

                imagePrize.SetActive(false);
                imageDollars.SetActive(true);
            }
            //type awarded big cash prize = 4
            else if (data.type == 4)
            {
                userImage.transform.parent.gameObject.SetActive(false);
                infoText.gameObject.SetActive(false);
                userName.transform.localPosition = _userMiddle;

                userName.text = "Bonus Prize";

                imageDefault.SetActive(false);
                loading.SetActive(false);

                imagePrize.SetActive(true);
                imageDollars.SetActive(false);
            }
        }

        #endregion Public Methods
    }
}
