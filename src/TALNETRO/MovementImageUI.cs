/*
 * Moves an image through a list of local positions, with the base class calling UpdateData each
 * step. Each call either snaps to the current target once it is close enough and moves the index
 * forward or backward, or steps toward the target with MoveTowards or Lerp. Looping wraps the
 * index and may set a pause; a run that does not loop clamps the index, stops and raises
 * onDonePlaying once.
 */
using UnityEngine;

namespace TALNETRO
{
	public class MovementImageUI : AnimatedUIBase
	{
		[Range(0.1f, 1000f)]
		public float Speed = 200f;

		/// <summary>
		/// Compared against squared distance, so a target counts as reached within about 0.32
		/// units.
		/// </summary>
		private const float kMinDist = 0.1f;

		/// <summary>
		/// Vị trí để di chuyển
		/// </summary>
		public Vector3[] MoveLocalPositions;

		/// <summary>
		/// Có sử dụng kỹ thuật lerp hay không.
		/// TRUE: có dùng hàm Lerp của Unity để di chuyển. Lúc này có thể bỏ set tốc độ Speed. Nhưng ảnh hưởng tới vận tốc tại FPS thấp.
		/// Tại sao phải dùng: trong một số trường hợp, nếu dùng MoveTowards sẽ gây ra trường hợp chuyển động hơi giật (máy android).
		/// FALSE: không dùng Lerp mà sử dụng MoveTowards, lúc này phải set Speed.
		/// </summary>
		public bool UseLerp;

		public delegate void OnDonePlaying();

		public event OnDonePlaying onDonePlaying;

		private int _index;

		#region Implemented functions

		protected override void UpdateData()
		{
			// Requires MoveLocalPositions to hold at least one entry, since it is indexed without
			// a check.
			if (Vector3.SqrMagnitude(MoveLocalPositions[_index] - transform.localPosition) <= kMinDist)
			{
				transform.localPosition = MoveLocalPositions[_index];
				if (IsBackward)
				{
					_index--;

					if (IsLoop)
					{
						if (_index < 0)
						{
							if (StopFor >= 0f)
							{
								_pause = true;
							}
							// With three positions, going backward from index 0 gives -1, which
							// wraps to 2.
							_index = MoveLocalPositions.Length - 1;
						}
					}
					else
					{
						if (_index < 0)
						{
							_index = 0;
							_isStopPlaying = true;
							if (onDonePlaying != null)
							{
								onDonePlaying();
							}
						}
					}

				}
				else
				{
					_index++;

					if (IsLoop)
					{
						if (_index >= MoveLocalPositions.Length)
						{
							if (StopFor >= 0f)
							{
								_pause = true;
							}
							_index = 0;
						}
					}
					else
					{
						if (_index >= MoveLocalPositions.Length)
						{
							_index = MoveLocalPositions.Length - 1;
							_isStopPlaying = true;
							if (onDonePlaying != null)
							{
								onDonePlaying();
							}
						}
					}
				}

			}
			else
			{
				if (UseLerp)
				{
					// The Lerp factor is Speed*0.05 per second: 200 gives 10, so at 60 fps each
					// frame closes about a sixth of the gap.
					transform.localPosition = Vector3.Lerp(transform.localPosition, MoveLocalPositions[_index], Speed * 0.05f * Time.deltaTime);
				}
				else
				{
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, MoveLocalPositions[_index], Speed * Time.deltaTime);
				}
			}
		}

		protected override void ResetData()
		{
			_isStopPlaying = !AutoPlaying;

			_index = 0;

			base.ResetData();
		}

		protected override void UpdateDataAfterPause()
		{
			_image.transform.localPosition = MoveLocalPositions[_index];
		}

		#endregion

		void Start()
		{
			ResetData();
		}

		public void SetStartPosition()
		{
			_index = 0;

			if (MoveLocalPositions.Length > 0)
				transform.localPosition = MoveLocalPositions[_index];

			ResetData();
		}

	}
}
