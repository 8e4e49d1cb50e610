/*
 * Shows one modal popup whose body is drawn by one of five content views, chosen by the POPUP
 * type. The public open methods swap the default button and header strings for localized text and
 * pass everything to Open. Open stores the type, body and callbacks in fields, wires the buttons
 * to ClosePopup or ClosePopup2 and picks the view. ShowPopup then lets the view fill itself, sizes
 * the background to the height the view reports and sets the icon. Closing goes through Reset,
 * which re-enables panel buttons and hides this object before the stored callback runs.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class Popup : MonoBehaviour
	{
		/// <summary>
		/// Horizontal offset of each button from centre in two-button mode: button 1 sits at -250
		/// and button 2 at +250.
		/// </summary>
		private const float 							k2ButtonPos				= 250f;

		public SimplePopup 							simple;
		public SpecialPopup							special;
		public SpecialInfoPopup						specialInfo;
		public SpecialWelcomePopup					specialWelcome;
		public SpecialCashPopup						specialCashOut;

		public Sprite								iconInfo;
		public Sprite								iconNoInternet;
		public Sprite								iconStar;
		public Sprite								iconTicket;
		public Sprite								iconGear;
		public Sprite								iconDaily;
		public Sprite								iconCharity;

		public RectTransform						backgroundGroup;

		public RectTransform 						button1Obj;
		public RectTransform 						button2Obj;

		public Text 								headerText;
		public Image								icon;

		public Button 								button1;
		public Button 								button2;

		public Text									button1Text;
		public Text 								button2Text;
		string 										_subject 				= string.Empty;

		private POPUP								_type;
		private string[] 							_body;
		private bool 								_isTwoButton;

		private System.Action<string>				_callbackBtn1;
		private System.Action<string>				_callbackBtn2;

		private Sprite								_icon;

		// Pop up one button for all except Two button
		public void OpenPopup1Button(POPUP type, string subject = "Info", string[] body = null, string btn1 = "Ok", System.Action<string> callbackBtn1 = null, TextAnchor textAnchor = TextAnchor.UpperCenter)
		{
			// Only the literal default "Ok" is swapped for the localized label; any other string
			// is shown as given.
			string btn1Key							= btn1;

			if(btn1 == "Ok")
				btn1Key 							= LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Ok");

			string subKey							= subject;
			if(subject == "Info")
			{
				subKey 								= LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
			}

			// A null second label is what makes Open lay out a single centred button.
			this.Open(type, subKey, body, btn1Key, null, callbackBtn1, null, textAnchor);
		}

		// Pop up two buttons
		public void OpenPopup2Button(POPUP type, string subject = "Info", string[] body = null, string btn1 = "Ok", string btn2 = "Cancel", System.Action<string> callbackBtn1 = null, System.Action<string> callbackBtn2 = null, TextAnchor textAnchor = TextAnchor.UpperCenter)
		{
			string btn1Key							= btn1; 
			string btn2Key							= btn2; 
			// Same default-string swap as the one-button version, applied to both labels and to
			// the header.
			if(btn1 == "Ok")
				btn1Key 							= LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Ok");

			if(btn2 == "Cancel")
				btn2Key 							= LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");

			string subKey							= subject;
			if(subject == "Info")
			{
				subKey 								= LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
			}

			this.Open(type, subKey, body, btn1Key, btn2Key, callbackBtn1, callbackBtn2, textAnchor);
		}

		private void Open(POPUP type, string subject, string[] body, string btn1, string btn2, System.Action<string> callbackBtn1, System.Action<string> callbackBtn2, TextAnchor textAnchor)
		{
			// Opening hides all five content views before the one picked below is shown, so none
			// stays visible from an earlier popup.
			this.gameObject.SetActive(true);
			ForegroundManager.Instance.HideLoader();
			PanelManager.Instance.DisabledButtons();
			this.simple.gameObject.SetActive(false);
			this.special.gameObject.SetActive(false);
			this.specialInfo.gameObject.SetActive(false);
			this.specialWelcome.gameObject.SetActive(false);
			this.specialCashOut.gameObject.SetActive(false);

			this._type 								= type;
			this._subject							= subject;
			this._body								= body;
			// Two-button mode depends only on btn2 being non-null, so an empty string still counts
			// as a second button.
			this._isTwoButton						= btn2 == null ? false : true;
			this._callbackBtn1 						= callbackBtn1;
			this._callbackBtn2 						= callbackBtn2;

			// Listeners are cleared before they are re-added, so reopening never stacks handlers
			// and one click calls the close method once.
			this.button1.onClick.RemoveAllListeners();
			this.button2.onClick.RemoveAllListeners();

			if(this._isTwoButton == true)
			{
				this.button1Obj.gameObject.SetActive(true);
				this.button2Obj.gameObject.SetActive(true);
				this.button1Obj.anchoredPosition 		= new Vector2(-k2ButtonPos, 0f);
				this.button2Obj.anchoredPosition 		= new Vector2(k2ButtonPos, 0f);

				this.button1Text.text 			= btn1;
				this.button2Text.text 			= btn2;

				this.button1.onClick.AddListener(ClosePopup);
				this.button2.onClick.AddListener(ClosePopup2);
			}
			else
			{
				this.button1Obj.gameObject.SetActive(true);
				this.button2Obj.gameObject.SetActive(false);
				this.button1Obj.anchoredPosition 		= new Vector2(0f, 0f);

				this.button1Text.text 			= btn1;

				this.button1.onClick.AddListener(ClosePopup);
			}

			// An empty subject leaves the header showing whatever text it had before.
			if(this._subject != string.Empty)
			{
				this.headerText.text    			= this._subject;
			}

			// INFO and INFO_TUTORIAL share the info view; any type not listed here falls through
			// to the general special view.
			if(this._type == POPUP.SIMPLE_DIALOG)
			{
				this.ShowPopup(this.simple, textAnchor);
			}
			else if(this._type == POPUP.INFO || this._type == POPUP.INFO_TUTORIAL)
			{
				this.ShowPopup(this.specialInfo, textAnchor);
			}
			else if(this._type == POPUP.REF_WELCOME)
			{
				this.ShowPopup(this.specialWelcome, textAnchor);
			}
			else if(this._type == POPUP.CASH_OUT)
			{
				this.ShowPopup(this.specialCashOut, textAnchor);
			}
			else
			{
				this.ShowPopup(this.special, textAnchor);
			}
		}

		private void ShowPopup(BasePopup popup, TextAnchor textAnchor)
		{
			popup.gameObject.SetActive(true);

			// This is an exact type comparison, so a subclass of SpecialPopup would take the else
			// branch. For SpecialPopup, sizing, alignment and the icon wait until SetImage invokes
			// its callback, so SetInfo runs after the image is set.
			if(popup.GetType() == typeof(SpecialPopup))
			{
				((SpecialPopup)popup).SetImage(this._type, () =>
				{
					// SetInfo fills the view and returns the height the background is stretched to
					// along the vertical axis.
					this.backgroundGroup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, popup.SetInfo(this._body, this._type));
					popup.SetTextAlignment(textAnchor);

					this.GetIcon(popup.icon);
				}
				);
			}
			else
			{
				this.backgroundGroup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, popup.SetInfo(this._body, this._type));
				popup.SetTextAlignment(textAnchor);

				this.GetIcon(popup.icon);
			}
		}

		private void GetIcon(POPUP_ICON iconPopup)
		{
			// Icon kinds not listed here fall back to the info sprite.
			switch(iconPopup)
			{
			case POPUP_ICON.INFO:
				this._icon									= this.iconInfo;
				break;
			case POPUP_ICON.NO_INTERNET:
				this._icon									= this.iconNoInternet;
				break;
			case POPUP_ICON.STAR:
				this._icon									= this.iconStar;
				break;
			case POPUP_ICON.TICKET:
				this._icon 									= this.iconTicket;
				break;
			case POPUP_ICON.GEAR:
				this._icon 									= this.iconGear;
				break;
			case POPUP_ICON.CHARITY:
				this._icon 									= this.iconCharity;
				break;
			case POPUP_ICON.DAILY:
				this._icon 									= this.iconDaily;
				break;
			default:
				this._icon 									= this.iconInfo;
				break;
			}

			// If the chosen sprite field is unassigned, the image keeps its previous sprite and
			// size; otherwise SetNativeSize resizes it to the sprite.
			if(this._icon != null)
			{
				this.icon.sprite 							= this._icon;
				this.icon.SetNativeSize();
			}
		}

		private void ClosePopup()
		{
			// activeSelf is the view's own flag, not its hierarchy state, so it is true whenever
			// the info view was the one shown.
			if(this.specialInfo.gameObject.activeSelf == true)
			{
				// true means we forcibly closed the popup by clicking on the button or false waiting until the user goes to the last page
				if(this.specialInfo.ClickNext() == true)
				{
					// The popup closes and the callback runs with an empty string only when
					// ClickNext returns true; otherwise it stays open.
					this.Reset();

					if(this._callbackBtn1 != null)
					{
						this._callbackBtn1(string.Empty);
					}

					// Closing an INFO popup, but not INFO_TUTORIAL, also restores the game
					// selection icons and their scrolling.
					if(this._type == POPUP.INFO)
					{
						PanelManager.Instance.UnBlurGameSelectionIcons();
						PanelManager.Instance.ActivateScrollingIcons();
					}
				}
			}
			else
			{
				// Reset runs before the callback, so a callback that opens another popup is not
				// hidden afterwards. Reset hides only this object, so the views' activeSelf flags
				// still tell which view was showing.
				this.Reset();

				if(this.specialWelcome.gameObject.activeSelf == true && this._callbackBtn1 != null)
				{
					// The welcome and cash-out views pass their code or email to the button 1
					// callback; other views pass an empty string.
					this._callbackBtn1(this.specialWelcome.code);
				}
				else if(this.specialCashOut.gameObject.activeSelf == true && this._callbackBtn1 != null)
				{
					this._callbackBtn1(this.specialCashOut.email);
				}
				else if(this._callbackBtn1 != null)
				{
					this._callbackBtn1(string.Empty);
				}
			}
		}

		private void ClosePopup2()
		{
			// Button 2 always reports an empty string.
			this.Reset();

			if(this._callbackBtn2 != null)
			{
				this._callbackBtn2(string.Empty);
			}
		}

		/// <summary>
		/// This close step is shared by both buttons: it clears the button wiring, re-enables panel
		/// buttons, hides the popup and clears the foreground manager's popup flag.
		/// </summary>
		private void Reset()
		{
			this.button1.onClick.RemoveAllListeners();
			this.button2.onClick.RemoveAllListeners();
			PanelManager.Instance.EnableButtons();
			this.gameObject.SetActive(false);
			ForegroundManager.Instance.isPopupShow = false;
		}
	}
}
