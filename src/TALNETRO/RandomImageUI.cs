/*
 * Swaps an Image through random sprites at a fixed interval and avoids showing the previous pick
 * again straight away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class RandomImageUI : MonoBehaviour {

		public Sprite[] inventory;

		private Image _image;

		[Range(0f, 10f)]
		public float timeToWait = 0.25f;

		private int _prevPick;

		void Awake() {
			_image = GetComponent<Image>();

			_prevPick = 0;
		}

		void Start() {
			_image.sprite = inventory[_prevPick];
			InvokeRepeating("RandomSprite", 0.0f, timeToWait);	
		}

		void RandomSprite() {

			int pick = UnityEngine.Random.Range(0, inventory.Length);

			// A repeat is bumped and wrapped: with 3 sprites and previous 2, pick 2 becomes 3,
			// then 0.
			if (pick == _prevPick)
			{
				pick += 1;
			}

			pick %= inventory.Length;

			_prevPick = pick;
			_image.sprite = inventory[pick];

		}
	}
}
