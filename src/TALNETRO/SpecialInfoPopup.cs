/*
 * Shows a five-step information popup: SetInfo fills up to five step texts and picks the
 * animation, Idle for POPUP.INFO or Step0 for POPUP.INFO_TUTORIAL. ClickNext then moves a tutorial
 * popup through Step1 to Step4 and reports when it should close; it always reports true for other
 * popup types. SetInfo returns a fixed height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	// Special popup dialogue
	public class SpecialInfoPopup : BasePopup
	{
		#region Data
		//----------------------------------------------------------------------
		private const float kHeight = 1340f;
		/// <summary>
		/// Steps run from 0 to 4, five animator states matching the five step texts.
		/// </summary>
		private const Int32 kMaxStep = 4;
		private const String kStep = "Step";
		private const String kIdle = "Idle";
		//----------------------------------------------------------------------
		#endregion

		#region Component
		//----------------------------------------------------------------------
		public Text			step0Text;
		public Text			step1Text;
		public Text			step2Text;
		public Text			step3Text;
		public Text			step4Text;

		private Animator	_animator;

		/// <summary>
		/// Current tutorial step; reset to 0 by SetInfo and advanced by ClickNext.
		/// </summary>
		private Int32		_count;

		private POPUP		_type;
		//----------------------------------------------------------------------
		#endregion

		#region Unity Function
		//----------------------------------------------------------------------
		void Awake()
		{
			_animator = GetComponentInChildren<Animator>();
			_iconType = POPUP_ICON.INFO;
		}
		//----------------------------------------------------------------------
		#endregion

		#region Function
		//----------------------------------------------------------------------
		public override void SetTextAlignment(TextAnchor anchor)
		{
			step0Text.alignment = anchor;
			step1Text.alignment = anchor;
			step2Text.alignment = anchor;
			step3Text.alignment = anchor;
			step4Text.alignment = anchor;
		}

		public override float SetInfo(String[] body, POPUP popup)
		{
			// Texts only change when exactly five entries are given; null entries keep their
			// previous text.
			if (body != null && body.Length == 5)
			{
				if (body[0] != null) { step0Text.text = body[0]; }
				if (body[1] != null) { step1Text.text = body[1]; }
				if (body[2] != null) { step2Text.text = body[2]; }
				if (body[3] != null) { step3Text.text = body[3]; }
				if (body[4] != null) { step4Text.text = body[4]; }
			}

			_type = popup;

			if (_type == POPUP.INFO)
			{
				_iconType = POPUP_ICON.INFO;
				_animator.Play(kIdle);
			}
			else if (_type == POPUP.INFO_TUTORIAL)
			{
				_count = 0;
				_iconType = POPUP_ICON.INFO;
				// Animator states are named "Step" followed by the number, so step 0 plays
				// "Step0".
				_animator.Play(kStep + _count.ToString());
			}

			return kHeight;
		}

		public Boolean ClickNext()
		{
			if (_type == POPUP.INFO_TUTORIAL)
			{
				// From count 0, clicks one to four play Step1 to Step4 and return false; the fifth
				// click makes count 5, which exceeds kMaxStep and returns true.
				_count++;

				if (_count <= kMaxStep)
				{
					_animator.Play(kStep + _count.ToString());
					return false;
				}
				return true;
			}
			return true;
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
