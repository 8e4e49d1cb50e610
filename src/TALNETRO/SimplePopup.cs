/*
 * Fills the plain text dialogue. Awake sets the info icon, and SetTextAlignment aligns its single
 * text. SetInfo joins the body lines and returns the popup's height: a fixed base plus the height
 * the text needs, so the caller can size the popup to fit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	// Plain text popup dialogue (POPUP.SIMPLE_DIALOG)
	public class SimplePopup : BasePopup
	{
		#region Data
		//----------------------------------------------------------------------
		private const float		kHeight			= 560f;
		//----------------------------------------------------------------------
		#endregion

		#region Component
		//----------------------------------------------------------------------
		public Text				info;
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
			info.alignment = anchor;
		}

		/// <summary>
		/// Shows the body lines one under another; the popup grows with the text.
		/// </summary>
		public override float SetInfo(String[] body, POPUP popup)
		{
			// A null body leaves the text empty, so the returned height is the base alone.
			info.text = body == null ? String.Empty : String.Join("\n", body);

			// For example, text that prefers 120 units gives 560 + 120 = 680.
			return kHeight + info.preferredHeight;
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
