/*
 * Sends a request that adds and activates one booster of a given type through the internal store,
 * with an amount of 1, and handles the reply. Initialize fills the form fields, and the
 * ResponseStatus overrides react to each outcome. Success goes to OnCallSucceed. A wrong HTTP 200
 * code or a 412 shows a popup whose callback resends the same request. A failed request or no
 * connection ends in OnCallFailed with true.
 */
using UnityEngine;
using TALNETRO;
using SmartLocalization;

namespace LanlaTix
{
	public class AddAndActivateBooster : NetworkRequest
	{
		/// <summary>
		/// Booster name, set in the constructor; it is sent as boosterName and is also mixed into
		/// the purchase hash.
		/// </summary>
		private string _boosterType;

		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

		public AddAndActivateBooster(REST restType, string url,string boosterType, bool needToken = true)
			: base(restType, url, needToken)
		{
			//Constructor for original use with boolean param
			this._boosterType = boosterType;
		}

		override protected void Initialize()
		{            
			AddField("boosterName", _boosterType);
			// purchaseData and purchaseAppId both get the same value: the lowercase MD5 hex of the
			// user ID followed directly by the booster type, so a given user and booster always
			// give the same string.
			AddField("purchaseData", MD5Core.GetHashString(NetworkID.UserID+_boosterType).ToLower());
			AddField("purchaseAppId", MD5Core.GetHashString(NetworkID.UserID+_boosterType).ToLower());
			AddField("storeName",STORE_TYPE.InternalStore.ToString());
			AddField("amount","1");
			// An empty token is only recorded; the token field is still added either way.
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
		}

		override protected void ResponseStatus200()
		{
			// Codes 0 and 2 both count as success; any other code shows the booster activation
			// error and retries once the popup answers.
			if (this._responseCode == 0 || this._responseCode == 2) {
                if (this.OnCallSucceed != null)
                    this.OnCallSucceed (this._restType, this._responseData);
			} else {

				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_booster_act"), null, null, (string type) => {
				    this.RetryCall();
				}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
			}
		}

		override protected void ResponseStatus412()
		{
			// Code 5 gets the localized purchase-not-valid text; both branches retry on
			// confirmation, so a repeated rejection keeps prompting.
			if (this._responseCode == 5) {
				string notValid = LanguageManager.Instance.GetTextValue("TALNETRO.Text.PurchaseNotValid");
				ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, notValid, "Info", "Ok", (string type) => {
					this.RetryCall();
				}, TextAnchor.UpperCenter);
			} else {
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo("err_request"), null, null, (string type) => {
				    this.RetryCall();
				}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
			}
		}

		/// <summary>
		/// No retry here: OnCallFailed runs only after the popup callback, with the same true flag
		/// used for no connection.
		/// </summary>
		override protected void ResponseStatusFailed()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo("err_request"), null, null, (string type) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed (this._restType, true);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}

		override protected void ResponseStatusNoInternet()
		{
            if (this.OnCallFailed != null)
                this.OnCallFailed(this._restType, true);
		}
	}
}
