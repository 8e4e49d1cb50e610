/*
 * Empty MonoBehaviour whose OnGUI callback draws nothing.
 */
using UnityEngine;

public class iOSHapticFeedbackExample : MonoBehaviour
{
	void OnGUI()
	{
	}
}
