/*
 * Keeps its GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
}
