/*
 * Abstract base for popup content views: each fills in body text, reports the height the
 * background needs, and exposes an icon kind.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public abstract class BasePopup : MonoBehaviour 
	{
		public POPUP_ICON icon {get {return _iconType;}}
		protected POPUP_ICON _iconType;

		public abstract  float SetInfo(string[] body, POPUP popup);
		public abstract void SetTextAlignment(TextAnchor anchor);
	}
}
