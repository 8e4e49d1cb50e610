/*
 * Makes its direct children fall and respawn as a streak field, and on each respawn also tilts
 * each child by a random angle of up to 5 degrees either way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
	public class StreakUI : MonoBehaviour {

		private const float SPEED = 25f;
		private const float MIN_Y = -20f;
		private const float MAX_X = 16f;
		private const float RANDOM_Y = 5f;

		private List<Transform> _streakTransforms;

		private float[] _startYPositions;

		private int _count;

		private void Awake ()
		{
			_streakTransforms = new List<Transform>();
			foreach (Transform t in transform)
			{
				_streakTransforms.Add(t);
			}

			_count = _streakTransforms.Count;

			_startYPositions = new float[_count];
			for (int i = 0; i < _count; i++)
			{
				_startYPositions[i] = _streakTransforms[i].localPosition.y;
			}
		}

		private void Start ()
		{
			for (int i = 0; i < _count; i++)
			{
				RandomStreak(i);
			}
		}

		private void Update ()
		{
			for (int i = 0; i < _count; i++)
			{
				// Translate moves along the child's own tilted down axis, so a 5° tilt drifts x by
				// about 0.09 per unit fallen, while the respawn check reads y in the parent's
				// space.
				_streakTransforms[i].Translate(Vector3.down * SPEED * Time.deltaTime);

				if (_streakTransforms[i].localPosition.y <= MIN_Y)
				{
					RandomStreak(i);
				}
			}
		}

		private void RandomStreak(int index)
		{
			// x in -8..8, y in startY+2.5..startY+5.
			_streakTransforms[index].localPosition = new Vector2(MAX_X * Random.Range(-0.5f, 0.5f), _startYPositions[index] + RANDOM_Y * Random.Range(0.5f, 1f));
			_streakTransforms[index].localEulerAngles = new Vector3(0f, 0f, Random.Range(-5f, 5f));
		}
	}
}
