/*
 * Writes the localized string from LocalizedObject to the TextMesh on the same object. The
 * component is fetched lazily in case OnChangeLanguage runs before Awake.
 */
using SmartLocalization;
using UnityEngine;

namespace TALNETRO
{
	[RequireComponent(typeof(TextMesh))]
	public class LocalizedTextMesh : LocalizedObject
	{
		private TextMesh _text;

		private void Awake()
		{
			_text = GetComponent<TextMesh>();		
		}

		public override void OnChangeLanguage( LanguageManager languageManager)
		{
			if (_text == null) {
				_text = GetComponent<TextMesh>();		
			}
			if (AutoUpdate) {
				if (!string.IsNullOrEmpty (GetValue)) {
					_text.text = GetValue;
				} else if (!string.IsNullOrEmpty (Key)) {
					_text.text = LanguageManager.Instance.GetTextValue (Key);				
				}
			}
		}
	}
}
