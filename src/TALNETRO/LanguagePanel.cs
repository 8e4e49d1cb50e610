/*
 * Builds a scrollable list of language buttons once and switches the app language when one is
 * clicked. Awake creates one button per entry in the localization manager's available languages,
 * or a single button for the supported system language when that list is null, and then sizes the
 * scroll content to fit. OnEnable subscribes to the language-change event and asks the manager to
 * update, so the current-language label refreshes; OnDisable unsubscribes. The click handlers
 * depend on each button's position in _allButtons matching its language index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class LanguagePanel : Panel
	{
		#region Variables

		public Text CurrentLanguage;

		public GameObject ButtonLanguage;

		private List<Button> _allButtons;

		/// <summary>
		/// Height in pixels that UpdateButtons assumes for each button when it computes the content
		/// height.
		/// </summary>
		private const float BUTTON_SIZE = 164.0f;
		/// <summary>
		/// Grey step out of 255 per button: button i gets (5 + 18*i)/255, so the first three are
		/// 5/255, 23/255 and 41/255.
		/// </summary>
		private const float COLOR_INCREASE = 18.0f;

		public Button backButton;
		public RectTransform content;
		public ScrollRect scorllRect;

		private VerticalLayoutGroup _layoutGroup;

		#endregion

		#region MonoBehaviour callback methods

		private void OnEnable()
		{
			OnEnabled();
			// Fetched lazily both here and in UpdateButtons, because Awake calls UpdateButtons
			// before OnEnable runs.
			if (_layoutGroup == null) {
				_layoutGroup = content.GetComponent<VerticalLayoutGroup>();
			}
			// Subscribing before UpdateLanguage lets any event raised by that call reach
			// OnLanguageChanged.
			LocalizationManager.OnChangeLanguageEvent += OnLanguageChanged;
			LocalizationManager.Instance.UpdateLanguage();
		}

		private void OnDisable()
		{
			LocalizationManager.OnChangeLanguageEvent -= OnLanguageChanged;
			OnDisabled();
		}

		// language changed notification
		private void OnLanguageChanged(string nativeName)
		{
			CurrentLanguage.text = nativeName;
		}

		// awake
		private void Awake()
		{
			// The null check keeps the buttons from being created a second time.
			if (_allButtons == null) {
				_allButtons = new List<Button>();
				if (LocalizationManager.Instance.GetAvailableLanguage != null) {
					for (var i = 0; i < LocalizationManager.Instance.GetAvailableLanguage.Count; i++) {
						var buttonObject = Instantiate(ButtonLanguage);
						// After reparenting, position, scale and rotation are reset so the layout
						// group places each button from a neutral transform.
						buttonObject.transform.SetParent(content.transform);
						buttonObject.transform.localPosition = Vector3.zero;
						buttonObject.transform.localScale = Vector3.one;
						buttonObject.transform.localRotation = Quaternion.identity;
						// The first Text in the prefab, inactive children included, is used as the
						// label.
						var buttonText = buttonObject.GetComponentsInChildren<Text>(true)[0];
						buttonText.text = LocalizationManager.Instance.GetAvailableLanguage[i].nativeName;
						var buttonImage = buttonObject.GetComponent<Image>();
						var color = (5.0f + (COLOR_INCREASE * i)) / 255;
						buttonImage.color = new Color(color, color, color);
						var button = buttonObject.GetComponent<Button>();
						_allButtons.Add(button);
					}
				} else {
					// With no language list, only one button is made, for the system language, and
					// it keeps the prefab's colour.
					var info = SmartLocalization.LanguageManager.Instance.GetSupportedSystemLanguage();
					var buttonObject = Instantiate(ButtonLanguage);
					buttonObject.transform.SetParent(content.transform);
					buttonObject.transform.localPosition = Vector3.zero;
					buttonObject.transform.localScale = Vector3.one;
					buttonObject.transform.localRotation = Quaternion.identity;
					var buttonText = buttonObject.GetComponentsInChildren<Text>(true)[0];
					buttonText.text = info.nativeName;
					var button = buttonObject.GetComponent<Button>();
					_allButtons.Add(button);
				}
				UpdateButtons();
			}
		}
		#endregion
		
		#region Class methods

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.LANGUAGE;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			_isSlideInPanel = true;
			InitiliazeTransition();
		}
		
		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}
		
		#endregion

		#region Events methods

		public override void AddListeners()
		{
			base.AddListeners();
			if (_allButtons != null && _allButtons.Count > 0) {
				for (var i = 0; i < _allButtons.Count; i++) {
					// The loop index is copied so each listener captures its own value instead of
					// the shared counter.
					var index = i;
					_allButtons[index].onClick.AddListener(() => { 
						ForegroundManager.Instance.PlayTouchEffectForwardSound();
						var languages = LocalizationManager.Instance.GetAvailableLanguage;
						// The list is read again at click time; when it is null only one button
						// exists, so the tap maps to the system language code.
						var languageCode = languages != null ? languages[index].languageCode : SmartLocalization.LanguageManager.Instance.GetSupportedSystemLanguage().languageCode;
						LocalizationManager.Instance.ChangeLanguage(languageCode);
					});
				}
			}
			backButton.onClick.AddListener(ClickBack);
		}
		
		public override void RemoveListeners()
		{
			if (_allButtons != null && _allButtons.Count > 0) {
				for (var i = 0; i < _allButtons.Count; i++) {
					_allButtons[i].onClick.RemoveAllListeners();
				}
			}
			backButton.onClick.RemoveAllListeners();
		}
		
		#endregion
		
		#region Coroutines

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			OpenPanel(PANEL.ACCOUNT);
		}

		private void UpdateButtons() {
			if (_layoutGroup == null) {
				_layoutGroup = content.GetComponent<VerticalLayoutGroup>();
			}
			// Content height is count × (BUTTON_SIZE + spacing); for example, 3 buttons with
			// spacing 10 give 3×164 + 3×10 = 522.
			var height = (_allButtons.Count * BUTTON_SIZE) + (_allButtons.Count * _layoutGroup.spacing);
			content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			// A normalized position of (1,1) scrolls the list to the top.
			scorllRect.normalizedPosition = Vector2.one;
		}

		#endregion
	}
}
