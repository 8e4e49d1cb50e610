/*
 * Base component that shows the localized value for Key and refreshes it whenever LanguageManager
 * changes language. Start subscribes OnChangeLanguage and calls it once, and OnDestroy
 * unsubscribes if the manager still exists. The Update and Replace methods store the key, number,
 * plural flag, replacement strings and colours. They build the substituted string in _newValue,
 * then call the subclass's OnChangeLanguage, which reads GetValue to apply it.
 */
using SmartLocalization;
using UnityEngine;

namespace TALNETRO
{
	public abstract class LocalizedObject : MonoBehaviour
	{
		private const string ReplaceStr = "{0}";
		private LanguageManager _languageManager;
		private string _value;
		private string _newValue;
		private bool _needPural;
		private string[] _replace;
		private string[] _colorCode;
		public bool AutoUpdate = true;
		public string Key = string.Empty;
		private int _num = -1;
		public abstract void OnChangeLanguage(LanguageManager languageManager);
		/// <summary>
		/// When a substituted string exists, it fetches the text again so it follows the current
		/// language. It uses the plural form when the number is 0 or more and the plural flag is
		/// set, then reapplies the stored replacements. Otherwise it returns the plain text for
		/// Key, or empty when there is no key.
		/// </summary>
		protected string GetValue
		{
			get
			{
				if (!string.IsNullOrEmpty (_newValue)) {
					if (_num >= 0) {
						if (_needPural) {
							_value = LanguageManager.Instance.GetTextValue (Key, _num);
						} else {
							_value = LanguageManager.Instance.GetTextValue (Key);
						}
					} else {
						_value = LanguageManager.Instance.GetTextValue (Key);
					}
	
					if (_replace != null) {
						_newValue = GetNewString (_value, _replace, _colorCode);
					} else {
						_newValue = _value;
					}
					return _newValue;
				}
				
				if (!string.IsNullOrEmpty (Key)) {
					return LanguageManager.Instance.GetTextValue (Key);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Replaces each "{i}" with strParams[i], and wraps it in a Unity rich-text colour tag when
		/// a colour exists for that index. Example: "Win {0}" with ["1,000"] and ["FFD700"] gives
		/// "Win &lt;color=#FFD700&gt;1,000&lt;/color&gt;". Colours are ignored when colorCode is
		/// longer than strParams, and placeholders with no parameter stay as they are.
		/// </summary>
		public static string GetNewString(string str, string[] strParams, string[] colorCode = null)
		{
			string result = str;
			if (!string.IsNullOrEmpty (result)) {
				for (int i = 0; i < strParams.Length; i++) {
					string substr = LocalizedObject.ReplaceStr.Replace ("0", i.ToString ());
					if (result.IndexOf (substr) != -1) {
						if (colorCode != null) {
							if (colorCode.Length <= strParams.Length && i < colorCode.Length) {
								if (colorCode [i] != null) {
									result = result.Replace (substr, "<color=#" + colorCode [i] + ">" + strParams[i] + "</color>");
								} else {
									result = result.Replace (substr, strParams [i]);
								}
							} else {
								result = result.Replace (substr, strParams [i]);	
							}
						} else {
							result = result.Replace (substr, strParams [i]);
						}

					}
				}
			}
			return result;
		}
		
		private void Start ()
		{
			_languageManager = LanguageManager.Instance;
			_languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage (_languageManager);
		}
		
		private void OnDestroy ()
		{
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		public void UpdateKey(string key) {
			Key = key;
			if (_languageManager == null) {
				_languageManager = LanguageManager.Instance;
			}
			// Clearing _newValue makes GetValue fall back to the plain text for the new key.
			_newValue = string.Empty;
			OnChangeLanguage (_languageManager);
		}

		public void UpdateKeyAndReplaceNumber(bool needPural,string key, int num) {
			Key =key;
			if (_languageManager == null) {
				_languageManager = LanguageManager.Instance;
			}
			ReplaceWithNumber (needPural, num);
		}

		public void UpdateKeyAndReplaceString(string key, string[] str, string[] colors = null) {
			Key = key;
			if (_languageManager == null) {
				_languageManager = LanguageManager.Instance;
			}
			ReplaceWithString (str, colors);
		}

		public void UpdateKeyAndReplaceStringWithPural(bool needPural, int num,string key, string[] str, string[] colors = null) {
			Key = key;
			if (_languageManager == null) {
				_languageManager = LanguageManager.Instance;
			}
			ReplaceWithStringAndPural (needPural,num, str, colors);
		}
		
		public void ReplaceWithNumber(bool needPural, int num, System.Func<int,int> pluralForm = null)
		{
			// The number is formatted with Conversion.AddCommas and becomes the {0} replacement.
			ReplaceWithStringAndPural (needPural, num, new string[] { Conversion.AddCommas(num) }, null, pluralForm);
		}

		/// <summary>
		/// A negative number forces the non-plural lookup. When the lookup returns empty, _newValue
		/// keeps its earlier contents.
		/// </summary>
		public void ReplaceWithStringAndPural(bool needPural, int num ,string[] str, string[] colorCodes = null, System.Func<int,int> pluralForm = null)
		{
			_num = num;
			_needPural = needPural;
			if (!string.IsNullOrEmpty (Key)) {
				_replace = str;
				_colorCode = colorCodes;

				if (_needPural) {
					if (_num >= 0) {
						if (pluralForm != null) {
							_value = LanguageManager.Instance.GetTextValue (Key, _num, pluralForm);
                        } else {
							_value = LanguageManager.Instance.GetTextValue (Key, _num);
						}
					} else {
						_value = LanguageManager.Instance.GetTextValue (Key);
					}
				} else {
					_value = LanguageManager.Instance.GetTextValue (Key);
				}

				if (!string.IsNullOrEmpty (_value)) {
					_newValue = GetNewString (_value, _replace, _colorCode);
				}
			}
			OnChangeLanguage (_languageManager);
		}
		
		public void ReplaceWithString(string[] str, string[] colorCodes = null)
		{
			_needPural = false;
			if (!string.IsNullOrEmpty (Key)) {
				_replace = str;
				_colorCode = colorCodes;
				_value = LanguageManager.Instance.GetTextValue (Key);
					
				if (!string.IsNullOrEmpty (_value)) {
					_newValue = GetNewString (_value, _replace, _colorCode);
				}
			}
			OnChangeLanguage (_languageManager);
		}
	}
}
