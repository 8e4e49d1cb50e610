/*
 * A simple panel whose only control is a back button that returns to the previously open panel.
 * Init sets it to show the strip panel and to use both fade and slide transitions before the
 * transition setup runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class FreeStuff : Panel
    {
        public Button backButton;

        private void OnEnable()
        {
            OnEnabled();
        }

        private void OnDisable()
        {
            OnDisabled();
        }

        public override void Init()
        {
            base.Init();

            _panelType = PANEL.FREE_STUFF;
            _isShowStripPanel = true;
            _isFadeInPanel = true;
            _isSlideInPanel = true;
            InitiliazeTransition();
        }

        public override void OnPanelReady()
        {
            base.OnPanelReady();
        }

        public override void AddListeners()
        {
            base.AddListeners();

            backButton.onClick.AddListener(ClickBack);
        }

        public override void RemoveListeners()
        {
            // This removes every runtime listener on the back button, not only ClickBack.
            backButton.onClick.RemoveAllListeners();
        }

        private void ClickBack()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            OpenLastPanel();
        }
    }
}
