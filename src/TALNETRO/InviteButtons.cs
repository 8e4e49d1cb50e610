/*
 * Shows the invite channels and sizes their vertical layout to the buttons left visible. OnEnable
 * hides the Facebook and WhatsApp buttons when the device cannot use them, subscribes one handler
 * to both native contact-list events and requests contact permission. The SMS and email buttons
 * record which kind of contact was asked for and request the list from NativeManager; the shared
 * handler later passes the data and that kind to ContactLists through static fields and opens the
 * contact list panel. Facebook and WhatsApp instead send a referral message directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TALNETRO
{
	public class InviteButtons : Panel
	{
		public Button smsButton;
		public Button emailButton;
		public Button facebookButton;
		public Button whatsAppButton;
		public RectTransform layoutGroup;
		public Button backButton;

		/// <summary>
		/// Height of one button in layout units; used only to size the layout.
		/// </summary>
		private const float BUTTON_HEIGHT = 160;

		/// <summary>
		/// Set by the SMS or email click just before the native request and read by the shared
		/// callback, so the list is tagged with the most recent request.
		/// </summary>
		private CONTACT_TYPE _contactType;
		private VerticalLayoutGroup _verticalLayout;
		private int _buttonCount = 4;

		void OnEnable() { OnEnabled(); 
			// Reset on every enable because the checks below decrement it; without the reset,
			// repeated enables would keep lowering the count.
			_buttonCount = 4;
			if (_verticalLayout == null) {
				_verticalLayout = layoutGroup.GetComponent<VerticalLayoutGroup> ();
			}
			if (!NativeManager.Instance.CanSendFBMessage ()) {
				_buttonCount--;
				facebookButton.gameObject.SetActive (false);
			}
				
			if (!NativeManager.Instance.CanSendWhatsAppMessage ()) {
				_buttonCount--;
				whatsAppButton.gameObject.SetActive (false);
			}
				
			// Added here and removed in OnDisable, so the handler fires only while the panel is
			// enabled and is not subscribed twice.
			NativeManager.getContactListSMSEvent += OnGetContactLists;
			NativeManager.getContactListEMAILEvent += OnGetContactLists;

			PermissionsManager.Instance.ShowContactPermission ();

			UpdateButtons ();
		}


		void OnDisable()
		{ 
			NativeManager.getContactListSMSEvent -= OnGetContactLists;
			NativeManager.getContactListEMAILEvent -= OnGetContactLists;
			OnDisabled(); 
		}

		void OnGetContactLists(string data)
		{
			Debug.Log ("OnGetContactLists = " + data); 
			// Both "error" and an empty "[]" list show the same contact_list popup; any other data
			// is passed on unparsed.
			if (data == "error") {
				ForegroundManager.Instance.OpenPopupSimple (POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo ("contact_list"));
			}else if (data == "[]") {
				ForegroundManager.Instance.OpenPopupSimple (POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo ("contact_list"));
			} else {
				ContactLists.TYPE = _contactType;
				ContactLists.DATA = data; 
				PanelManager.Instance.OpenPanel (PANEL.CONTACT_LIST);
			}
		}

		void UpdateButtons()
		{
			// n buttons plus n-1 gaps: with all 4 and spacing 20 the height is 4*160 + 3*20 = 700;
			// with both social buttons hidden it is 2*160 + 20 = 340.
			float height = (_buttonCount * BUTTON_HEIGHT) + (_buttonCount - 1) * _verticalLayout.spacing;
			layoutGroup.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		}

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.INVITE_BUTTONS;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			_isSlideInPanel = true;
			InitiliazeTransition ();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady ();
		}

		public override void AddListeners()
		{
			base.AddListeners ();
			smsButton.onClick.AddListener (OnSMSClick);
			emailButton.onClick.AddListener (OnEmailClick);
			facebookButton.onClick.AddListener (OnFacebookClick);
			whatsAppButton.onClick.AddListener (OnWhatsAppClick);
			backButton.onClick.AddListener (ClickBack);
		}
		public override void RemoveListeners()
		{
			smsButton.onClick.RemoveAllListeners ();
			emailButton.onClick.RemoveAllListeners ();
			facebookButton.onClick.RemoveAllListeners ();
			whatsAppButton.onClick.RemoveAllListeners ();
			backButton.onClick.RemoveAllListeners ();
		}

		void OnSMSClick()
		{
			if (PermissionsManager.Instance.HasContactPermissions ()) {
				ForegroundManager.Instance.PlayTouchEffectForwardSound ();
				_contactType = CONTACT_TYPE.SMS;
				NativeManager.Instance.AskForContactSMS ();
			} else {
				// The denial text is a fixed English string, while the header and button label
				// come from the localization tables.
				string msg = "Access to your contacts is not enabled. Go to the settings menu and to update your contact settings.";
				string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
				string ok = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Ok");
				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, msg, header, ok, null);
			}
		}
		void OnEmailClick()
		{
			if (PermissionsManager.Instance.HasContactPermissions ()) {
				ForegroundManager.Instance.PlayTouchEffectForwardSound ();
				_contactType = CONTACT_TYPE.EMAIL;
				NativeManager.Instance.AskForContactEMAIL ();
			} else {
				string msg = "Access to your contacts is not enabled. Go to the settings menu and to update your contact settings.";
				string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
				string ok = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Ok");
				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, msg, header, ok, null);
			}
		}
		void OnFacebookClick()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound (); 

			if (facebookButton.gameObject.activeSelf) {
				string msg = Constants.REFERRAL_MSG (Constants.INVITE_TICKET_AMOUNT, Pots.Instance.CurrentPot.EndSize, true, true);
				NativeManager.Instance.SendFBMessage (Constants.LINK_CODE, msg, string.Empty, "https://media.example/img/game_BT.jpg", msg);
			}
		}
		void OnWhatsAppClick()
		{
			// WhatsApp is gated on contact permission like SMS and email, although the message is
			// sent here without reading contacts.
			if (PermissionsManager.Instance.HasContactPermissions ()) {
				ForegroundManager.Instance.PlayTouchEffectForwardSound ();
				if (whatsAppButton.gameObject.activeSelf) {
					string msg = Constants.REFERRAL_MSG (Constants.INVITE_TICKET_AMOUNT, Pots.Instance.CurrentPot.EndSize, true, false);
					NativeManager.Instance.SendWhatsAppMessage (msg);
				}
			} else {	
				string msg = "Access to your contacts is not enabled. Go to the settings menu and to update your contact settings.";
				string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
				string ok = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Ok");
				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, msg, header, ok, null);
			}
		}
		void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound (); 
			PanelManager.Instance.OpenPanel(PANEL.INVITE_FRIENDS);
		}
	}
}
