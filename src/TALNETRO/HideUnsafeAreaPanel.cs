/*
 * The bars that cover the top and bottom of tall screens; ForegroundManager turns the panel on
 * when the app needs them. Each bar gets the border height ResolutionManager works out.
 */
using UnityEngine;

namespace TALNETRO
{
    public class HideUnsafeAreaPanel : MonoBehaviour
    {
        public RectTransform topBar;
        public RectTransform bottomBar;

        private void OnEnable()
        {
            RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            float height = ResolutionManager.Instance.GetBorderHeightForDevice(canvasRect, ResolutionManager.Instance.ReferenceResolution);

            topBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            bottomBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}
