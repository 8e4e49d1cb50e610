/*
 * Withdraws an amount from the player's bank, with the same request shape as the deposit request
 * but with Bank_Withdraw as the event. The encrypted amount is decrypted once in Initialize, and
 * that plain text is both sent and hashed into the MD5 signing key together with the salt and the
 * user ID. A zero response code goes to OnCallSucceed. A nonzero code, a 412 or a failed request
 * shows the request-error popup before OnCallFailed is called with false.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class BankWithDraw : NetworkRequest
    {
        /// <summary>
        /// Salt used only inside the key hash and never sent on its own.
        /// </summary>
        private string _md5Salt;
        /// <summary>
        /// Encrypted amount as passed to the constructor.
        /// </summary>
        private string _amount;

        //============================================================
        //call back reference kept inherited from class for each rest api
        //============================================================

        public BankWithDraw(REST restType, string url, string amount, string md5Salt, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
            this._amount = amount;
            this._md5Salt = md5Salt;
        }

        override protected void Initialize()
        {
            // Decrypting here, rather than in the constructor, keeps the plain amount out of the
            // object's fields.
            string decryptedAmount = Encryption.DecryptLong("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER",  this._amount).ToString();
            // Concatenation order is Bank_Withdraw, salt, user ID, Bank, amount, with no
            // separators. The event and game literals must stay equal to the eventName and
            // gameName fields below.
            string key = MD5Core.GetHashString("Bank_Withdraw" + this._md5Salt + NetworkID.UserID + "Bank" + decryptedAmount).ToLower();
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
            AddField("amount", decryptedAmount);
            AddField("eventName", "Bank_Withdraw");
            AddField("productName", "talnetro-games-36");
            AddField("gameName", "Bank");
            AddField("deviceName", Constants.OS);
            AddField("key", key);
        }

        override protected void ResponseStatus200()
        {
            if (this._responseCode == 0)
            {
                if (this.OnCallSucceed != null)
                    this.OnCallSucceed(this._restType, this._responseData);
            }
            else // error
            {
                BankFailed();
            }
        }

        override protected void ResponseStatus412()
        {
            BankFailed();
        }

        override protected void ResponseStatusFailed()
        {
            BankFailed();
        }

        /// <summary>
        /// Shared error path; failure is reported only after the popup is answered.
        /// </summary>
        private void BankFailed()
        {
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (string a) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
        }
    }
}
