using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using SmartLocalization;
using System.Text;

namespace TALNETRO
{
	/// <summary>
	/// Keeps the app's current language and forwards language changes from the LanguageManager.
	/// </summary>
	public class LocalizationManager : MonoBehaviour {
        
        #region Event
        public static event OnChangeLanguage OnChangeLanguageEvent;
        
        public delegate void OnChangeLanguage(string name);
        #endregion
        #region Public method

        public void Initialize (){

			_languageManager = SmartLocalization.LanguageManager.Instance;

			#region Change Language Code Here

			// Initializing the Language Manager to a different language code than the development language.
			// NOTE: This Language Code MUST be supported by the app or it will default to the development language.
			if (_languageManager != null) {

				_languageManager.ChangeLanguage(LanguageCode);


				if (_languageManager.NumberOfSupportedLanguages <= 0) {
					Debug.LogError("No languages are created!, Open the Smart Localization plugin at Window->Smart Localization and create your language!");
				} else {
					_currentLanguageValues = _languageManager.RawTextDatabase;
					_availableLanguages = _languageManager.GetSupportedLanguages ();
				}

				_languageManager.OnChangeLanguage += OnLanguageChanged;
			}
				
			#endregion
		}

		// Change language of the app.
		public void ChangeLanguage (string languageCode) {
            
			_languageCode = languageCode;
            
			PlayerPrefs.SetString ("BigTimeCurrentLanguageCode", _languageCode);
            _languageManager.ChangeLanguage(_languageCode);
        }
        
        public void UpdateLanguage(){
			_languageManager.ChangeLanguage(LanguageCode);
        }

		#endregion


		#region Monobehaviour Functions

		// Use this for initialization
		void Awake () {
			LanguageManager.SetDontDestroyOnLoad();
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy(){
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
		}

		#endregion
        
		#region Event Handlers

		// Raises the language changed event. The language manager object is passed in as an object.
		void OnLanguageChanged(LanguageManager languageManager) {
            
			_currentLanguageValues = languageManager.RawTextDatabase;

            if(OnChangeLanguageEvent != null){
                OnChangeLanguageEvent.Invoke(languageManager.CurrentlyLoadedCulture.nativeName);
            }
        }

		#endregion
        
        #region Accessor variables
            
        // Singleton instance accessor variable.
		private static LocalizationManager _instance;

		// Current language code.
		private string _languageCode;

		// Text values of the currently loaded language.
		private Dictionary<string, string> _currentLanguageValues;
        
		// List of developer specified available languages/cultures.
		private List<SmartCultureInfo> _availableLanguages;

		// The Language Manager
		private LanguageManager _languageManager;

		// Singleton instance access and initialization.
		public static LocalizationManager Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
	                
	                if( _instance == null )
					{
						GameObject manager = new GameObject("LocalizationManager");
						_instance = manager.AddComponent<LocalizationManager>();
					}
				}
				return _instance;
			}
		}


		public string LanguageCode {
			get {

				if (_languageManager == null) {
					_languageManager = LanguageManager.Instance;
				}

				if (_languageCode == null && _languageManager != null) {
					_languageCode = PlayerPrefs.GetString ("BigTimeCurrentLanguageCode", string.Empty);
					if (_languageCode == string.Empty) {
						_languageCode = _languageManager.GetSupportedSystemLanguageCode ();
					}

					return _languageCode;
				} else {
					return _languageCode;
				}
			}
		}
        
		// Accessor for the available languages.
		public List<SmartCultureInfo> GetAvailableLanguage {
			get {
				return _availableLanguages;
			}
		}
        
		// Accessor for the current language values.
		public Dictionary<string, string> CurrentLanguageValues {
			get {
				return _currentLanguageValues;
			}
		}
        
        #endregion
        
	}
}
