/*
 * Describes a tutorial finger hint from string data. Type is parsed case-insensitively into
 * TUTORIAL_TYPE, and the "x,y,z" strings are parsed into Vector3 values the first time they are
 * read.
 */
using UnityEngine;
using System;

namespace TALNETRO
{
	public struct GameHelpFinger
	{
		public string type;
		public string[] positions;
		public string scale;
		public bool loop;
		public bool lerp;

		private TUTORIAL_TYPE _type;
		private Vector3[] _positions;
		private Vector3 _scale;

		public TUTORIAL_TYPE Type
		{
			get
			{
				if (type != null) _type = (TUTORIAL_TYPE)Enum.Parse(typeof(TUTORIAL_TYPE), type, true);
				return _type;
			}
		}
		public Vector3[] Positions
		{
			get 
			{
				// Each position must hold at least three comma-separated floats; "1.5,-2,0"
				// becomes (1.5, -2, 0). The parsed array is cached, and the setter replaces it.
				if (_positions == null && positions != null)
				{
					_positions = new Vector3[positions.Length];
					for (int i = 0; i < positions.Length; i++)
					{
						string[] _posStr = positions[i].Split(new char[]{ ',' });
						float _x = float.Parse(_posStr[0]);
						float _y = float.Parse(_posStr[1]);
						float _z = float.Parse(_posStr[2]);

						_positions[i] = new Vector3(_x, _y, _z);
					}
				}

				return _positions;
			}

			set 
			{
				_positions = value;
			}
		}
		public Vector3 Scale
		{
			get
			{
				// A zero vector means "not parsed yet", so a scale of "0,0,0" is parsed again on
				// every read.
				if (_scale == Vector3.zero && scale != null)
				{
					string[] _scaleStr = scale.Split(new char[]{ ',' });
					float _x = float.Parse(_scaleStr[0]);
					float _y = float.Parse(_scaleStr[1]);
					float _z = float.Parse(_scaleStr[2]);

					_scale = new Vector3(_x, _y, _z);
				}

				return _scale;
			}
		}
	}
}
