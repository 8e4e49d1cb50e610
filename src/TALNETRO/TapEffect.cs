/*
 * Plays a tap pulse on an Image. ShowTap activates it and grows its scale from zero to one, holds
 * for a set time, then fades alpha to zero and can restart. StopTap resets scale and alpha and
 * halts the sequence without hiding the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	[RequireComponent(typeof(Image))]
	public class TapEffect : MonoBehaviour {
		private const float kDiff = 0.01f;
		private const float kAlpha = 0.05f;
		private const float kSpeed = 10f;
		
		private Image _tapEffect;
		
		private bool _isUpdating;
		private bool _isUpdateAlpha;
		
		private float _startAlpha;
		private float _currentAlpha;
		private float _holdTime;
		private float _deltaTime;

		private bool _loop;

		private float _speed = kSpeed;
		private float _alpha = kAlpha;

		void Awake ()
		{
			_tapEffect = GetComponent<Image>();
			_startAlpha = _tapEffect.color.a;
			_deltaTime = 0f;
			_loop = false;
			StopTap();

			gameObject.SetActive(false);

			// Divides speed and fade step by timeScale: at 0.5 they become 20 and 0.1, though
			// ShowTap later overwrites the speed with its argument.
			if (Time.timeScale > 0f)
			{
				_speed = kSpeed / Time.timeScale;
				_alpha = kAlpha / Time.timeScale;
			}
		}

		void Update ()
		{
			if (_isUpdating)
			{
				if (Vector3.SqrMagnitude(Vector3.one - transform.localScale) > kDiff)
				{
					// Speed 10 at 60 fps closes about a sixth of the remaining scale gap per
					// frame.
					transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, _speed * Time.deltaTime);
				}
				else
				{
					if (!_isUpdateAlpha)
					{
						transform.localScale = Vector3.one;
						_deltaTime += Time.deltaTime;
						if (_deltaTime >= _holdTime)
						{
							_isUpdateAlpha = true;
						}
					}
					else
					{
						if (_currentAlpha > 0)
						{
							// The fade works per frame, not per second: from alpha 1 at 0.05 a
							// step it takes 20 frames.
							_currentAlpha -= _alpha;
							_tapEffect.SetAlpha(_currentAlpha);
						}
						else
						{
							_currentAlpha = 0;
							_tapEffect.SetAlpha(_currentAlpha);
							_isUpdating = false;
							_isUpdateAlpha = false;

							if (_loop)
							{
								ShowTap(0f, _loop, _speed);
							}
						}
					}
				}
			}
		}

		public void ShowTap(float holdTime = 0f, bool isLoop = false, float speed = kSpeed)
		{
			_speed = speed;
			_loop = isLoop;
			_holdTime = holdTime;
			_deltaTime = 0f;

			gameObject.SetActive(true);

			StopTap();
			_isUpdating = true;
		}

		public void StopTap()
		{
			_deltaTime = 0f;
			_currentAlpha = _startAlpha;
			_tapEffect.transform.localScale = Vector3.zero;
			_tapEffect.SetAlpha(_currentAlpha);
			_isUpdating = false;
			_isUpdateAlpha = false;
		}
	}
}
