/*
 * Info panel shown with the strip panel and a fade-in; its ok button returns to the charity pick
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class CharityInfo : Panel
	{
		public Button okButton;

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
			_panelType = PANEL.CHARITY_INFO;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			InitiliazeTransition();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}

		public override void AddListeners()
		{
			base.AddListeners();
			okButton.onClick.AddListener(ClickBack);
		}

		public override void RemoveListeners()
		{
			okButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Listeners are removed before switching, so further ok clicks do nothing while the pick
		/// panel opens.
		/// </summary>
		private void ClickBack()
		{
			RemoveListeners();
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			PanelManager.Instance.OpenPanel(PANEL.CHARITY_PICK);
		}
	}
}
