/*
 * Submits a cash claim of a given amount to an email address, signed with an MD5 key. A zero
 * response code passes the data to OnCallSucceed. Every other outcome, including no connection,
 * calls OnCallFailed with false and shows no popup of its own.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class CashClaim : NetworkRequest
	{
		private string _cashemail;
		private string _amount;
		/// <summary>
		/// Salt used only inside the key; it is not sent.
		/// </summary>
		private string _md5Salt;

        //============================================================
        //call back reference kept inherited from class for each rest api
        //============================================================

		public  CashClaim (REST restType, string url, string cashEmail, string md5Salt, string amount, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
			this._md5Salt = md5Salt;
			this._cashemail = cashEmail;
			this._amount = amount;
        }

        override protected void Initialize()
        {
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			AddField("cashemail", _cashemail);
			AddField("amount", _amount);
			// The key is the lowercase MD5 hex of the user ID, salt, product name, email and
			// amount, concatenated in that order. The amount is used as given, and the same
			// product literal is sent as productName.
			string key = MD5Core.GetHashString(NetworkID.UserID + _md5Salt + "talnetro-games-36" + _cashemail +  _amount).ToLower();
            AddField("key", key);
			AddField("productName", "talnetro-games-36");
        }

        override protected void ResponseStatus200()
        {
            if (this._responseCode == 0)
            {
                if (this.OnCallSucceed != null)
					this.OnCallSucceed (this._restType, this._responseData);
            }
            else // error
            {
				Failed ();
            }
        }

        override protected void ResponseStatus412()
        {
			Failed ();
        }

        override protected void ResponseStatusFailed()
        {
			Failed ();
        }

        override protected void ResponseStatusNoInternet()
        {
			Failed ();
        }

		/// <summary>
		/// Single exit for all four failure handlers, so callers see one failure shape.
		/// </summary>
		private void Failed()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed(this._restType, false);
		}
	}
}
