// Stand-in for the blur image-effect store asset on a camera: keeps whether the view is blurred; draws nothing.
using UnityEngine;

public class BlurOptimizedCamera : MonoBehaviour
{
	public bool blurred;

	public void Blur(float duration)
	{
		blurred = true;
	}

	public void UnBlur(float duration)
	{
		blurred = false;
	}
}
