/*
 * One step of the lobby's first-time tutorial: a robot in one corner says the step's text while
 * the strip masks all but the part the step is about. Its button ends the step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class PopupFirstTutorial : StaticPopup
	{
		/// <summary>
		/// One robot per ROBOT_POS, in the enum's order.
		/// </summary>
		public GameObject[] robots;
		public LocalizedTextUI bodyText;
		public Button nextButton;

		public void Show(ROBOT_POS robotPos, string body)
		{
			for (int i = 0; i < robots.Length; i++)
			{
				robots[i].SetActive(i == (int)robotPos);
			}
			bodyText.UpdateKey(body);

			nextButton.onClick.RemoveAllListeners();
			nextButton.onClick.AddListener(Close);
		}

		void Close()
		{
			if (_callback != null)
			{
				_callback();
			}
			Destroy(gameObject);
		}
	}
}
