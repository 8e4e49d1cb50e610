/*
 * Keeps a bold dynamic font, assigned in the inspector, on a lazily found or created singleton
 * that persists across scene loads.
 */
using UnityEngine;

namespace TALNETRO
{
	public class FontManager : MonoBehaviour
	{
		private static FontManager _instance;
		public static FontManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (FontManager)FindObjectOfType(typeof(FontManager));
					if (_instance == null)
					{
						_instance = new GameObject("FontManager").AddComponent<FontManager>();
					}
				}
				return _instance;
			}
		}

		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		#region Bold Dynamic Font

		[SerializeField]
		private Font MonsterratBoldDynamicFont;

		/// <summary>
		/// Returns null if no font was assigned to the serialized field.
		/// </summary>
		public Font GetBoldDynamicFont ()
		{
			return MonsterratBoldDynamicFont;
		}
		#endregion
	}
}
