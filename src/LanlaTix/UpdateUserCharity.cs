/*
 * Sets the charity the user supports, sending the charity name and the access token. On a zero
 * code it shows the charity support popup. Either button stores the charity ID in PlayerProfile
 * and the lowercased name in PlayerPrefs, then opens the game selection panel; the second button
 * also shares a post to Facebook. Success never calls OnCallSucceed. Errors call OnCallFailed with
 * false, the failed case after a popup.
 */
using UnityEngine;
using SmartLocalization;
using TALNETRO;

namespace LanlaTix
{
	public class UpdateUserCharity : NetworkRequest
    {
		/// <summary>
		/// Full name as sent to the server; it may hold a '|' with the display part before it.
		/// </summary>
		private string _charityName;
		/// <summary>
		/// ID that is not sent; it is saved to PlayerProfile only after a popup button is pressed.
		/// </summary>
		private string _charityID;
        //============================================================
        //call back reference kept inherited from class for each rest api
        //============================================================

		public UpdateUserCharity(REST restType, string url, string charityName, string charityID, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
			this._charityName = charityName;
			this._charityID = charityID;
        }

        override protected void Initialize()
        {
			AddField("charityName", this._charityName);
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
        }

        override protected void ResponseStatus200()
        {
            if (this._responseCode == 0)
            {
				string charityDisplayName;
				// The display name is the part before the first '|', trimmed, e.g. "Helping Hands
				// | HH01" gives "Helping Hands". A name with no '|' is used whole and untrimmed.
				string[] nameParts = this._charityName.Split ('|');
				if (nameParts.Length > 1) {
					charityDisplayName = nameParts [0].Trim ();
				} else {
					charityDisplayName = this._charityName;
				}

				// Both callbacks repeat the same profile and preference writes, so a change to one
				// should be made in the other.
				ForegroundManager.Instance.OpenPopupSpecial (POPUP.CHARITY, Constants.GetSpecialInfo ("charity_support"), null, new string[] {charityDisplayName}, (string type) => {
				    PlayerProfile.CharityID = this._charityID;
					// Saved lowercased, so later reads of this preference get the lowercase full
					// name, '|' part included.
					PlayerPrefs.SetString("BigTimeCharitySupport", this._charityName.ToLower());
				    PanelManager.Instance.OpenPanel(PANEL.GAME_SELECTION);
				}, (string type_) => {
					PlayerProfile.CharityID = this._charityID;
					PlayerPrefs.SetString("BigTimeCharitySupport", this._charityName.ToLower());
					// The share text uses the display name, not the full name with its '|' part.
					string shareText = "I just helped support " + charityDisplayName + " by playing free games! Help make a difference and win some money by downloading Big Time!";
					FacebookManager.Instance.ShareUsOnFacebook("https://media.example/s/img/game_BT.jpg", shareText, "Big Time - Play. Earn. Win!", "https://share.example/wgw/rO");
					PanelManager.Instance.OpenPanel(PANEL.GAME_SELECTION);
				}, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
            else // error
            {
                if (this.OnCallFailed != null)
                    this.OnCallFailed(this._restType, false);
            }
        }

        override protected void ResponseStatus412()
        {
			if (this.OnCallFailed != null)
				this.OnCallFailed(this._restType, false);
        }

        override protected void ResponseStatusFailed()
        {
			// Only a failed request shows a popup; a 412 or a nonzero code reports failure at
			// once.
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null, null, (string a) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
        }

        override protected void ResponseStatusNoInternet()
        {
			base.ResponseStatusNoInternet();
        }
    }
}
