/*
 * Keeps a Toggle unclickable while it is on and plays the touch sound on each change. Awake wires
 * the listener, and Start matches interactability to the starting state.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;

#endregion Namespaces

namespace TALNETRO
{
    /// <summary>
    /// A class represents for a toggle buttons.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class ToggleBtn : MonoBehaviour
    {
        #region Private Variables

        private Toggle _toggle;

        #endregion Private Variables

        #region Event Functions

        #region Initialization

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(ActivateButton);
        }

        private void Start()
        {
            _toggle.interactable = !_toggle.isOn;
        }
        #endregion Initialization

        #region Processing

        private void ActivateButton(bool isActive)
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            // The user can switch it on but not off; only another source can turn it off.
            _toggle.interactable = !isActive;
        }

        #endregion Processing
        #endregion Event Functions
    }
}
