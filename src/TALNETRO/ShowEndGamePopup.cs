/*
 * Opens and closes a popup with the Animator on this object. ShowPopup activates the object,
 * instantiates a fresh copy of prefab, plays "Open", and passes itself and the text to the copy's
 * ClickableObject. HidePopup plays "Closing" and hands WaitForClosed to TimeManager. WaitForClosed
 * raises onPopupClosed and then deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    [RequireComponent(typeof(Animator))]
    public class ShowEndGamePopup : MonoBehaviour
    {
        #region Serializable Fields

        public GameObject prefab;

        #endregion Serializable Fields

        #region Private Variables
        public delegate void OnPopupClosed();

        /// <summary>
        /// Static, so its subscribers hear the closing of every instance.
        /// </summary>
        public static event OnPopupClosed onPopupClosed;

        private ClickableObject _object;

        private Animator _animator;

        #endregion Private Variables

        #region Event Functions

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        #endregion Event Functions

        #region Public Methods

        /// <summary>
        /// Unlike the string overload, this one does not check for missing components.
        /// </summary>
        public void ShowPopup(string[] text)
        {
            gameObject.SetActive(true);

            GameObject objBoard = Instantiate(prefab);
            _object = objBoard.GetComponent<ClickableObject>();
            _animator.Play("Open");
            _object.Open(this, text);
        }

        public void ShowPopup(string text = "-")
        {
            gameObject.SetActive(true);

            GameObject objBoard = Instantiate(prefab);
            if (objBoard != null)
            {
                _object = objBoard.GetComponent<ClickableObject>();
                if (_object != null)
                {
                    if (_animator != null)
                    {
                        _animator.Play("Open");
                    }
                    _object.Open(this, text);
                }
            }
        }

        public void HidePopup()
        {
            _animator.Play("Closing");
            TimeManager.Instance.AnimatorDelayed(_animator, "Closed", WaitForClosed, true);
        }

        #endregion Public Methods

        #region Private Methods

        private void WaitForClosed()
        {
            if (onPopupClosed != null)
            {
                // Raised before deactivation, while the object is still active.
                onPopupClosed();
            }
            gameObject.SetActive(false);
        }

        #endregion Private Methods
    }
}
