/*
 * Shows or hides its object; subclasses may override ActivatePanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class TogglePanel : MonoBehaviour
    {
        public virtual void ActivatePanel(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
