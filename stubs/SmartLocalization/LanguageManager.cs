// Stand-in for the SmartLocalization plug-in: a small working replacement. Resources/localization/languages.json
// lists the supported languages (the first is the development language); Resources/localization/<code>.json holds
// one language's texts as a flat JSON object, key -> text. A plural form n of a key is the entry "<key>_<n>",
// and the plain key stands for every form the file leaves out.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;
	}

	public class LanguageManager : MonoBehaviour
	{
		private const string Folder = "localization/";
		private static LanguageManager _instance;
		private List<SmartCultureInfo> _languages;
		private Dictionary<string, string> _texts;

		public event Action<LanguageManager> OnChangeLanguage;

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		public static void SetDontDestroyOnLoad()
		{
			DontDestroyOnLoad(Instance.gameObject);
		}

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public Dictionary<string, string> RawTextDatabase
		{
			get { return _texts; }
		}

		public int NumberOfSupportedLanguages
		{
			get { return _languages.Count; }
		}

		private void Awake()
		{
			_languages = JsonConvert.DeserializeObject<List<SmartCultureInfo>>(Resources.Load<TextAsset>(Folder + "languages").text);
			ChangeLanguage(GetSupportedSystemLanguageCode());
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return new List<SmartCultureInfo>(_languages);
		}

		/// <summary>The device's language if a file holds it, else the development language.</summary>
		public SmartCultureInfo GetSupportedSystemLanguage()
		{
			return _languages.FirstOrDefault(l => l.englishName == Application.systemLanguage.ToString()) ?? _languages[0];
		}

		public string GetSupportedSystemLanguageCode()
		{
			return GetSupportedSystemLanguage().languageCode;
		}

		/// <summary>Loads the language (the development language if the code is not supported) and raises OnChangeLanguage.</summary>
		public void ChangeLanguage(string languageCode)
		{
			CurrentlyLoadedCulture = _languages.FirstOrDefault(l => l.languageCode == languageCode) ?? _languages[0];
			_texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>(Folder + CurrentlyLoadedCulture.languageCode).text);
			OnChangeLanguage?.Invoke(this);
		}

		/// <summary>The text of the key in the loaded language, or an empty string if it has none.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return key != null && _texts.TryGetValue(key, out text) ? text : string.Empty;
		}

		/// <summary>The plural form for count under the rule of English and Spanish: form 0 for one, form 1 otherwise.</summary>
		public string GetTextValue(string key, int count)
		{
			return GetTextValue(key, count, n => n == 1 ? 0 : 1);
		}

		public string GetTextValue(string key, int count, Func<int, int> pluralForm)
		{
			string text = GetTextValue(key + "_" + pluralForm(count));
			return text.Length > 0 ? text : GetTextValue(key);
		}

		public Texture GetTexture(string key)
		{
			return Resources.Load<Texture>(Folder + CurrentlyLoadedCulture.languageCode + "/" + key);
		}
	}
}
