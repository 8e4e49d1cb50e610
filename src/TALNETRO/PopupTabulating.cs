/*
 * The notice that tickets are being tabulated for the draw. It closes on a tap.
 */
using UnityEngine;

namespace TALNETRO
{
	public class PopupTabulating : StaticPopup
	{
		void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (_callback != null)
				{
					_callback();
				}
				Destroy(gameObject);
			}
		}
	}
}
