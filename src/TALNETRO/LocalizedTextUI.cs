/*
 * Writes the localized string to the UI Text on the same object. In Awake, when MiniGameProperties
 * enables fun text and Key + ".iOSFun" has a non-empty value, the key switches to that variant
 * before Start first renders it.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	[RequireComponent(typeof(Text))]
	public class LocalizedTextUI : LocalizedObject
	{
		private	Text _text;
		
		private void Awake()
		{
			_text = GetComponent<Text> ();
            if (MiniGameProperties.Instance.ShowFunText() && !string.IsNullOrEmpty(Key))
            {
                string keyFunText = Key + ".iOSFun";
                string funVals = LanguageManager.Instance.GetTextValue(keyFunText);
                if (!string.IsNullOrEmpty(funVals))
                {
                    Key = keyFunText;
                }
            }
        }

		public override void OnChangeLanguage( LanguageManager languageManager)
		{
			if (_text == null) {
				_text = GetComponent<Text> ();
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
