/*
 * Makes the attached Button retry the network connection: each click plays the touch sound and
 * then calls Reconnect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	[RequireComponent(typeof(Button))]
	public class StripBtnOffline : MonoBehaviour 
	{
		public Button Button;
		
		private void OnEnable()
		{
			if(Button == null)
			{
				Button = GetComponent<Button>();
			}

			// Clearing listeners first stops repeated enables from adding duplicate click
			// handlers.
			Button.onClick.RemoveAllListeners();
			Button.onClick.AddListener(ClickButton);
		}

		private void OnDisable()
		{
			Button.onClick.RemoveAllListeners();
		}

		private void ClickButton()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			NetworkCommunication.Instance.Reconnect();
		}
	}
}
