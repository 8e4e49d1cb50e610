/*
 * The invite-friends popup. Friends holds the player's Facebook friends, filled by FacebookManager
 * before the popup opens. The popup closes on its button.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace TALNETRO
{
	public class PopupInvite : StaticPopup
	{
		public static List<LanlaTix.FacebookFriend> Friends { get; set; }

		public Button closeButton;

		void Start()
		{
			closeButton.onClick.AddListener(Close);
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
