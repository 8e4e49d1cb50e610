using SmartLocalization;
using UnityEngine;

namespace TALNETRO
{
	[RequireComponent(typeof(Texture))]
	public class LocalizedTexture : LocalizedObject
	{
		private Texture _texture;

		private void Awake ()
		{
			_texture = GetComponent<Texture>();
		}
		
		public override void OnChangeLanguage(LanguageManager languageManager)
		{
			if (_texture == null) {
				_texture = GetComponent<Texture>();
			}
			if (AutoUpdate) {
				if (!string.IsNullOrEmpty (Key)) {
					_texture = LanguageManager.Instance.GetTexture (Key);
				}
			}
		}		
	}
}
