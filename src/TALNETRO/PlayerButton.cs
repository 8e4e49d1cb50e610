/*
 * Drives one character entry in a selection list, using a Toggle on the same object. Initialize
 * fills the icon, name, localized description, unlock level and two CharacterBar widgets from a
 * CharacterData. It then calls UpdateCharacter, which asks Refresh whether the player's decrypted
 * level or a saved PlayerPrefs flag unlocks the character. An unlocked entry becomes a live toggle
 * that is checked only when it matches PlayerProfile.currentCharacter; a locked one is disabled,
 * greyed with GrayScaleMat and shows the level it needs. Checking a toggle runs UpdateToggle,
 * which writes the choice into PlayerProfile, PlayerPrefs and GamePlayTracker; Awake must run
 * before Initialize, because Initialize uses the child references Awake looks up.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

#endregion Namespaces

namespace TALNETRO
{
    /// <summary>
    /// A class represent for an player selection.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class PlayerButton : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Prefix of the description's localization key; the character name, or "Doge2" for an
        /// unlocked Doge, is appended to it.
        /// </summary>
        private const string CharacterKey = "TALNETRO.Player.";

        #endregion Constants

        #region Public Veriables

        /// <summary>
        /// Set by Initialize from the data name; Refresh switches on it, and UpdateToggle stores it
        /// as the current character.
        /// </summary>
        public CHARACTER type;

        public CharacterBar scoreBar;
        public CharacterBar ticketBar;
        public Material GrayScaleMat;

        #endregion Public Veriables

        #region Private Variables

        private Sprite _unlockIcon;
        private Toggle _toggle;
        private Text _textUnlocked;
        private LocalizedTextUI _localized;

        private GameObject _selected;
        private GameObject _unlocked;
        /// <summary>
        /// Result of the last Refresh; it stays false for any CHARACTER value that Refresh has no
        /// case for.
        /// </summary>
        private bool _isAvailable;

        private Image _icon;
        private Text _textHeader;
        private Text _textInfo;

        /// <summary>
        /// Set by Initialize so that OnEnable does not refresh an entry that has no data yet.
        /// </summary>
        private bool _isInit;

        #endregion Private Variables
        /// <summary>
        /// Reads the toggle directly, so it is false for every locked entry, because
        /// UpdateCharacter forces those off.
        /// </summary>
        public bool IsOn { get { return _toggle.isOn; } }

        #region Events

        private void OnEnable()
        {
            if (_isInit)
            {
                // Re-checks the unlock state each time the entry is shown again, so a level
                // reached elsewhere appears without a new Initialize.
                UpdateCharacter();
            }
        }
        #endregion Events
        #region Event Functions

        #region Initialization

        /// <summary>
        /// Initialize with data.
        /// </summary>
        /// <param name="data">Character data.</param>
        public void Initialize(CharacterData data, Sprite icon, Sprite unlockIconSp)
        {
            if (!_isInit)
                _isInit = true;
            // Case-insensitive parse, so a data name of "flora" maps to CHARACTER.Flora;
            // Enum.Parse throws if the name matches no member.
            type = (CHARACTER)Enum.Parse(typeof(CHARACTER), data.name, true);
            gameObject.name = data.name;
            _icon.sprite = icon;
            _unlockIcon = unlockIconSp;

            _textHeader.text = data.name;

            // For example, the name "Luna" gives the key "TALNETRO.Player.Luna".
            string textInfoKey = CharacterKey + data.name;
            _localized.UpdateKey(textInfoKey);

            // When the entry is locked, Refresh replaces this text with the matching Constants
            // threshold.
            _textUnlocked.text = data.GetUnLockLV.ToString();
            scoreBar.Initialize(data.GetTicketScore);
            ticketBar.Initialize(data.GetTicketInGame);

            UpdateCharacter();
        }

        #endregion Initialization

        #region Processing

        /// <summary>
        /// Update the Character selecter section depends on the unlock conditions.
        /// </summary>
        public void UpdateCharacter()
        {
            // Refresh must run first, because every line below reads the _isAvailable it sets.
            Refresh();

            _toggle.interactable = _isAvailable;
            scoreBar.IsAvailiable = _isAvailable;
            ticketBar.IsAvailiable = _isAvailable;

            if (_isAvailable)
            {
                bool isSelected = type == PlayerProfile.currentCharacter;
                // UpdateToggle is called directly because assigning isOn raises onValueChanged
                // only when the value changes, so an entry that is already on would otherwise keep
                // stale bars. For the current character, type equals currentCharacter, so no
                // switch event is sent.
                UpdateToggle(isSelected);
                _toggle.enabled = true;
                // If this changes the value, the listener added in Start runs UpdateToggle a
                // second time with the same argument.
                _toggle.isOn = isSelected;
                _icon.material = null;
            }
            else
            {
                // Disabling the component and forcing isOn to false keeps a locked character from
                // being picked or staying selected.
                _toggle.enabled = false;
                _toggle.isOn = false;

                _selected.SetActive(false);
                _unlocked.SetActive(true);
                _icon.material = GrayScaleMat;
            }
        }

        #endregion Processing
        #endregion Event Functions

        #region Event Functions

        #region Initialization

        private void Awake()
        {
            // Each child name must exist exactly; otherwise Find returns null and reading
            // gameObject or calling GetComponent on it throws.
            _selected = transform.Find("BarSelected").gameObject;
            _unlocked = transform.Find("BarUnlocked").gameObject;
            _icon = transform.Find("Icon").GetComponent<Image>();
            _textHeader = transform.Find("TextHeader").GetComponent<Text>();
            _textInfo = transform.Find("TextInfo").GetComponent<Text>();

            if (_unlocked != null)
            {
                _textUnlocked = _unlocked.GetComponentInChildren<Text>();
            }

            // The localization component sits on TextInfo; Initialize and Refresh change the
            // description only through its key.
            _localized = _textInfo.GetComponent<LocalizedTextUI>();
            _toggle = GetComponent<Toggle>();
        }

        private void Start()
        {
            // Added in Start, after Awake has cached _toggle, so user clicks reach UpdateToggle;
            // OnDestroy removes it again.
            _toggle.onValueChanged.AddListener(UpdateToggle);
        }

        private void OnDestroy()
        {
            _toggle.onValueChanged.RemoveAllListeners();
        }

        #endregion Initialization

        #region Processing

        /// <summary>
        /// Check if the button is ready for <see cref="PlayerProfile.currentCharacter"/>.
        /// </summary>
        private void Refresh()
        {
            // The stored level number is kept encrypted and is decrypted on every Refresh before
            // it is compared with the thresholds.
            long currentLevel = Encryption.DecryptLong("ENCRYPTION_STREAM",
                "ENCRYPTION_PASSWORD", PlayerProfile.Level.Number);

            switch (type)
            {
                case CHARACTER.Frendal:
                    _isAvailable = true;
                    break;

                case CHARACTER.Flora:
                    // Either reaching the level or a stored flag of 1 under a per-character
                    // PlayerPrefs key unlocks the entry. If currentLevel equals LV_FLORA the test
                    // passes; one level lower locks it unless the flag is 1.
                    if (currentLevel >= Constants.LV_FLORA
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedFlora", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        // Overwrites the unlock text set in Initialize with this character's
                        // threshold.
                        _textUnlocked.text = Constants.LV_FLORA.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Boady:
                    // Uses the same level-or-flag rule as Flora with this character's own
                    // threshold and key; the cases below repeat it.
                    if (currentLevel >= Constants.LV_BOADY
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedBoady", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_BOADY.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.George:
                    if (currentLevel >= Constants.LV_GEORGE
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedGeorge", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_GEORGE.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Ayce:
                    if (currentLevel >= Constants.LV_AYCE
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedAyce", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_AYCE.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Luna:
                    if (currentLevel >= Constants.LV_LUNA
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedLuna", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_LUNA.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Pops:
                    if (currentLevel >= Constants.LV_POPS
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedPops", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_POPS.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Celeste:
                    if (currentLevel >= Constants.LV_CELESTE
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedCeleste", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_CELESTE.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Phil:
                    if (currentLevel >= Constants.LV_PHIL
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedPhil", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_PHIL.ToString();
                        _isAvailable = false;
                    }
                    break;

                case CHARACTER.Nolyc:
                    if (currentLevel >= Constants.LV_NOLYC
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedNolyc", 0) == 1)
                    {
                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_NOLYC.ToString();
                        _isAvailable = false;
                    }
                    break;
                case CHARACTER.Doge:
                    if (currentLevel >= Constants.LV_DOGE
                        || PlayerPrefs.GetInt("BigTimePlayerUnlockedDoge", 0) == 1)
                    {
                        // Doge gets the alternate sprite and the "Doge2" description only once
                        // unlocked; a locked Doge keeps the icon from Initialize.
                        if (_icon != null)
                        {
                            _icon.sprite = _unlockIcon;
                        }

                        string infoKey = CharacterKey + "Doge2";
                        _localized.UpdateKey(infoKey);

                        _isAvailable = true;
                    }
                    else
                    {
                        _textUnlocked.text = Constants.LV_DOGE.ToString();
                        _isAvailable = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Serves both as the onValueChanged listener and as a direct call from UpdateCharacter;
        /// with false it only changes the bars and interactability.
        /// </summary>
        private void UpdateToggle(bool isOn)
        {
            _selected.SetActive(isOn);
            _unlocked.SetActive(false);
            // A checked entry is made non-interactable so that clicking it again cannot uncheck
            // it; once turned off it becomes clickable again.
            _toggle.interactable = !isOn;

            if (isOn)
            {
                string oldCharacter = PlayerProfile.currentCharacter.ToString();

                // Compares names before currentCharacter is overwritten, so the event records the
                // real from/to pair and is skipped when the same character is chosen again.
                if (oldCharacter != type.ToString())
                {
                    Analytics.CustomEvent("Switched Character", new Dictionary<string, object>
                    {
                        { "From Character", oldCharacter },
                        { "To Character", type.ToString() },
                    });
                }

                // The preferred character is saved by enum name, for example "Luna", while
                // GamePlayTracker receives the enum's integer value.
                PlayerPrefs.SetString("BigTimePlayerPreferredCharacter", type.ToString());
                PlayerProfile.currentCharacter = type;
                GamePlayTracker.Instance.CharacterID = (int)type;

            }
        }
        #endregion Processing
        #endregion Event Functions
    }
}
