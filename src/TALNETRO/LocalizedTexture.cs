/*
 * Replaces the renderer material's main texture with the texture LanguageManager returns for Key,
 * at start and on each language change; replacement strings are not used.
 */
using SmartLocalization;
using UnityEngine;

namespace TALNETRO
{
	[RequireComponent(typeof(Renderer))]
	public class LocalizedTexture : LocalizedObject
	{
		private Renderer _renderer;

		private void Awake ()
		{
			_renderer = GetComponent<Renderer>();
		}
		
		public override void OnChangeLanguage(LanguageManager languageManager)
		{
			if (_renderer == null) {
				_renderer = GetComponent<Renderer>();
			}
			if (AutoUpdate) {
				if (!string.IsNullOrEmpty (Key)) {
					_renderer.material.mainTexture = LanguageManager.Instance.GetTexture (Key);
				}
			}
		}		
	}
}
