/*
 * Fills the cash-out dialogue: two text blocks around an email field, with the player's entry read
 * back through email. SetInfo clears the field each time it runs, so an earlier entry never
 * carries over. It sets both texts only when the body has exactly two lines, and it returns a
 * fixed height that ignores the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	// Cash out popup dialogue: asks for the PayPal email (POPUP.CASH_OUT)
	public class SpecialCashPopup : BasePopup
	{
		#region Data
		//----------------------------------------------------------------------
		private const float	kHeight	= 1080f;
		//----------------------------------------------------------------------
		#endregion

		#region Component
		//----------------------------------------------------------------------
		public Text			infoTop;
		public Text			infoBottom;
		public InputField	emailInput;
		//----------------------------------------------------------------------
		#endregion

		#region Properties
		//----------------------------------------------------------------------
		public String email
		{
			// Empty until the player types, because SetInfo clears the field.
			get { return emailInput.text; }
		}
		//----------------------------------------------------------------------
		#endregion

		#region Unity Function
		//----------------------------------------------------------------------
		void Awake()
		{
			_iconType = POPUP_ICON.INFO;
		}
		//----------------------------------------------------------------------
		#endregion

		#region Function
		//----------------------------------------------------------------------
		public override void SetTextAlignment(TextAnchor anchor)
		{
			infoTop.alignment = anchor;
			infoBottom.alignment = anchor;
		}

		public override float SetInfo(String[] body, POPUP popup)
		{
			emailInput.text = String.Empty;

			// A body that is null or has any other length leaves both texts as they were,
			// including text from an earlier call.
			if (body != null && body.Length == 2)
			{
				infoTop.text = body[0];
				infoBottom.text = body[1];
			}

			return kHeight;
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
