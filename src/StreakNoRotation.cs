/*
 * Makes every direct child fall at a fixed speed. Once a child drops below a floor, it respawns at
 * a random x above its original height.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreakNoRotation : MonoBehaviour {
	
	private const float SPEED = 25f;
	private const float MIN_Y = -20f;
	private const float MAX_X = 16f;
	private const float RANDOM_Y = 5f;

	private List<Transform> _streakTransforms;

	private float[] _startYPositions;

	private int _count;

	/// <summary>
	/// Captures direct children and their starting y once; children added later are not animated.
	/// </summary>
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
			_streakTransforms[i].Translate(Vector3.down * SPEED * Time.deltaTime);

			// At 25 units per second, a streak at y 0 reaches -20 after 0.8 seconds.
			if (_streakTransforms[i].localPosition.y <= MIN_Y)
			{
				RandomStreak(i);
			}
		}
	}

	private void RandomStreak(int index)
	{
		// x falls in -8..8 and y in startY+2.5..startY+5.
		_streakTransforms[index].localPosition = new Vector2(MAX_X * Random.Range(-0.5f, 0.5f), _startYPositions[index] + RANDOM_Y * Random.Range(0.5f, 1f));
	}
}
