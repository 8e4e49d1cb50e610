/*
 * Shows the player's referral code and offers two ways to share it. OnEnable caches the link and
 * the upper-cased code on first use and refreshes the reward text each time. Inviting opens the
 * InviteButtons panel. Sharing sends a referral message through Facebook when a stored flag marks
 * a Facebook user, and by email otherwise. Both actions log an analytics event first.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

namespace TALNETRO
{
	public class InviteFriends : Panel
	{
		public Button inviteFriends;
		public Button shareCode;
		public Button backButton;
		public Text codeText;
		public LocalizedTextUI infoText;


		private string _code;
		private string _link;

		void OnEnable() { OnEnabled();

			if (_link == null) {
				_link = Constants.LINK_CODE;
			}
			// Filled once; if the profile has no code yet, _code stays null, the lookup is retried
			// on the next enable and codeText is left as it was.
			if (_code == null) {
				if (!string.IsNullOrEmpty(PlayerProfile.userRefInfo.personalRefCode))
				{
					_code = PlayerProfile.userRefInfo.personalRefCode.ToUpper();
					codeText.text = _code;
				}			
			}
			// Always two decimals, so 2.5 becomes "2.50"; the ticket count goes in both as the
			// plural selector and as the comma-formatted first value.
			string amt =  string.Format("{0:0.00}", Constants .CASH_DATA.CashConstantAmount);
			infoText.ReplaceWithStringAndPural (true, Constants.INVITE_TICKET_AMOUNT, new string[]{ Conversion.AddCommas (Constants.INVITE_TICKET_AMOUNT), amt }); 
		}
		void OnDisable() { OnDisabled(); }



		public override void Init()
		{
			base.Init();
			_panelType = PANEL.INVITE_FRIENDS;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			_isSlideInPanel = true;
			InitiliazeTransition ();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady ();
			ForegroundManager.Instance.HideLoader();
		}

		public override void AddListeners()
		{
			base.AddListeners ();
			inviteFriends.onClick.AddListener (OnInviteFriends);
			shareCode.onClick.AddListener (OnShareCode);
			backButton.onClick.AddListener (ClickBack);
		}
		public override void RemoveListeners()
		{
			inviteFriends.onClick.RemoveAllListeners ();
			shareCode.onClick.RemoveAllListeners ();
			backButton.onClick.RemoveAllListeners ();
		}
		void OnInviteFriends()
		{
			UnityEngine.Analytics.Analytics.CustomEvent("Free Stuff", new Dictionary<string, object> {
				{"Type", "Offer"},
				{"Action", "Invite Friends With Code"},
			});
			ForegroundManager.Instance.PlayTouchEffectForwardSound (); 
			PanelManager.Instance.OpenPanel (PANEL.INVITE_BUTTONS);
		}
		void OnShareCode()
		{
			UnityEngine.Analytics.Analytics.CustomEvent("Free Stuff", new Dictionary<string, object> {
				{"Type", "Offer"},
				{"Action", "Share Code With Friends"},
			});
			ForegroundManager.Instance.PlayTouchEffectForwardSound(); 

			string ref_code_message = Constants.REFERRAL_MSG (Constants.INVITE_TICKET_AMOUNT, Pots.Instance.CurrentPot.EndSize, false, false); 
			string fb_share_message = PlayerProfile.FirstName + " invited you to play Big Time";

			// The stored flag must equal 1 to share through Facebook; a missing key reads as 0 and
			// falls back to email.
			if (PlayerPrefs.GetInt ("BigTimeFacebookUser", 0) == 1) {
				FacebookManager.Instance.ShareUsOnFacebook ("https://media.example/img/game_BT.jpg", ref_code_message, fb_share_message, Constants.LINK_CODE);
			} else {
				NativeManager.Instance.SendEmailMessage (ref_code_message, fb_share_message, string.Empty, true);
			}
		}

		void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound (); 
			PanelManager.Instance.OpenPanel(PANEL.ACCOUNT); 
		}
	}
}
