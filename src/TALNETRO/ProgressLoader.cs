/*
 * Mirrors a 0–1 progress value onto an optional slider and an optional localized percent label.
 */
using UnityEngine;
using TALNETRO;

namespace TALNETRO
{
	public class ProgressLoader : MonoBehaviour {

		public UnityEngine.UI.Slider slider;

		public LocalizedTextUI text;

		public void UpdateProgress(float value)
		{
			if (slider != null)
			{
				slider.value = value;
			}

			if (text != null)
			{
				// Truncates rather than rounds: 0.456 becomes 45%.
				string str = ((int)(value * 100)).ToString() + "%";
				text.ReplaceWithString(new string[] { str }, null);
			}
		}
	}
}
