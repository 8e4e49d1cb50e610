/*
 * The daily bonus popup shown when today's bonus was already taken: it counts down to the next
 * daily reset. It closes on its button, or by itself when the countdown runs out, in which case
 * isCountDown is true and the caller asks for the bonus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class PopupDaily : StaticPopup
	{
		public Text countDownText;
		public Button closeButton;

		private bool _isCountDown;
		private DateTime _resetTime;

		public bool isCountDown
		{
			get { return _isCountDown; }
		}

		void Start()
		{
			_resetTime = DateTime.UtcNow + PlayerProfile.DailyTime;
			closeButton.onClick.AddListener(Close);
		}

		void Update()
		{
			double seconds = (_resetTime - DateTime.UtcNow).TotalSeconds;
			if (seconds <= 0)
			{
				_isCountDown = true;
				Close();
				return;
			}
			countDownText.text = Conversion.TimeSecToHoursNoMilisec(seconds);
		}

		void Close()
		{
			enabled = false;
			if (_callback != null)
			{
				_callback();
			}
			Destroy(gameObject);
		}
	}
}
