/*
 * Component with an empty Start and an empty static notification handler; it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
	public class OneSignalManager : MonoBehaviour {

		// Use this for initialization
		void Start () {

		}

        private static void HandleNotification(string message,Dictionary<string, object> additionalData, bool isActive) {
        }
	}
}
