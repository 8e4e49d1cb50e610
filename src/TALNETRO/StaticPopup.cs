/*
 * Holds one Action callback in a protected field for derived popups; each SetCallBack call
 * replaces the previous one.
 */
using System;
using UnityEngine;

namespace TALNETRO
{
	public class StaticPopup : MonoBehaviour
	{
		protected	Action	_callback;

		public virtual void SetCallBack(Action callback)
		{
			_callback = callback;
		}
	}
}
