/*
 * Shows a welcome popup with a top and bottom text and an input field; SetInfo fills both texts
 * and returns a fixed height, and ValueChange uppercases whatever is typed and writes it back to
 * the field. The uppercased entry is exposed through code.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	// Special popup dialogue
	public class SpecialWelcomePopup : BasePopup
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
		public InputField	textInput;

		private String		_text;
		//----------------------------------------------------------------------
		#endregion

		#region Properties
		//----------------------------------------------------------------------
		public String code
		{
			// Null until ValueChange has run at least once.
			get { return _text; }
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
			// SetInfo switches the icon to STAR, replacing the INFO set in Awake.
			_iconType = POPUP_ICON.STAR;

			// Texts only change when exactly two entries are given; null entries keep their
			// previous text.
			if (body != null && body.Length == 2)
			{
				if (body[0] != null) { infoTop.text = body[0]; }
				if (body[1] != null) { infoBottom.text = body[1]; }
			}

			return kHeight;
		}

		public void ValueChange(String text)
		{
			// The stored code and the field both hold the uppercased text, e.g. "abc1" becomes
			// "ABC1".
			_text = text.ToUpper();
			textInput.text = _text;
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
