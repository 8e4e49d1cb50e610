/*
 * Slowly scrolls a ScrollRect downward each frame until it reaches the bottom or the user touches
 * it. Update moves the normalized position while the view is untouched and the linked Panel is
 * open or none is set, easing in over the first second. A mouse press or the start of a drag sets
 * _userTouched, which stops the scroll. Enabling or disabling the object clears the flag again.
 */
#pragma warning disable 0067
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#endregion Namespaces

namespace TALNETRO
{
    /// <summary>
    /// A class represents for a seftframe scroll.
    /// </summary>
    public class SlowAIVerticalScroll : MonoBehaviour, IBeginDragHandler
    {
        #region Private Variables

        private bool _userTouched = false;
        private ScrollRect _myScrollRect;
        /// <summary>
        /// Read once in Awake, so later changes to the content size do not affect the speed.
        /// </summary>
        private float _contentHeight;

        [SerializeField] private Panel _myPanel;
        /// <summary>
        /// Ramps from 0 to 1 and is never reset, so the ease-in happens only once per object.
        /// </summary>
        private float _factorTime = 0.0f;

        private float _interval = 2f;
        #endregion Private Variables

        #region Event Functions

        #region Initialization

        //	Use this for initialization
        private void Awake()
        {
            _myScrollRect = gameObject.GetComponent<ScrollRect>();
            if (_myScrollRect != null)
            {
                _contentHeight = _myScrollRect.content.sizeDelta.y;
            }
        }

        // Use this for activation
        void OnEnable()
        {
            _userTouched = false;
        }

        // Use this for deactivation
        void OnDisable()
        {
            _userTouched = false;
        }

        #endregion Initialization

        #region Processing

        // Update is called once per frame
        private void Update()
        {
            if (_userTouched == false && ((_myPanel != null && _myPanel.isOpen) || _myPanel == null))
            {
                if (_factorTime < 1f)
                {
                    _factorTime += Time.deltaTime;
                    if (_factorTime > 1f)
                    {
                        _factorTime = 1f;
                    }
                }

                if (_myScrollRect != null)
                {
                    // A step per frame, not per second: with a content height of 1000 and full
                    // factor, each frame moves 2/1000 = 0.002.
                    float valueChange = _interval * _factorTime / _contentHeight;
                    _myScrollRect.verticalNormalizedPosition -= valueChange;
                    if (_myScrollRect.verticalNormalizedPosition <= 0f)
                    {
                        _myScrollRect.verticalNormalizedPosition = 0f;
                        // Reaching the bottom is treated like a touch, so scrolling stops there.
                        _userTouched = true;
                    }
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                _userTouched = true;
            }
        }

        #endregion Processing
        #endregion Event Functions

        #region Interface Function Implementations

        public void OnBeginDrag(PointerEventData data)
        {
            _userTouched = true;
        }

        #endregion Interface Function Implementations
    }
}
#pragma warning restore 0067
