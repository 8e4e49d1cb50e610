/*
 * Once on Awake, sets this RectTransform's sizeDelta to the screen's pixel width and height. This
 * happens only when the object has a parent that also has a RectTransform; the parent is only
 * checked, not resized.
 */
using UnityEngine;

namespace TALNETRO
{
    public class OverlayBackground : MonoBehaviour {

        /// <summary>
        /// A reference to the parent's RectTransform
        /// </summary>
        private RectTransform _parentRect;
        private RectTransform _myRect;

        private void Awake()
        {
            if (_myRect == null && transform.parent!=null)
            {
                _parentRect = transform.parent.GetComponent<RectTransform>();
                _myRect = GetComponent<RectTransform>();
                if (_parentRect != null && _myRect != null)
                {
                    float width = Screen.width;
                    float height = Screen.height;
                    _myRect.sizeDelta = new Vector2(width, height);
                }
            }
        }
    }
}
