/*
 * A selectable row for one friend entry: it stores the friend's id, name and email, flips a
 * checkmark on each button click and reports the new state through the static onSelectFriend
 * event. The name display and picture state come from ImageLoader; picture work starts only when a
 * caller invokes CanLoadInOrder on a row that is active and neither loading nor loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LanlaTix;

namespace TALNETRO
{
    [RequireComponent(typeof(Button))]
    public class FriendList : ImageLoader
    {
        public Image Checkmark;
        public Image Overlay;

        /// <summary>
        /// Static, so a single subscription receives selections from every row; handlers get the
        /// row and its new selected state.
        /// </summary>
        public static event OnSelectFriend onSelectFriend;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Id
        {
            get { return _id; }
        }

        public string Email
        {
            get { return _email; }
        }

        /// <summary>
        /// Setting this updates only the checkmark and does not raise onSelectFriend; only a click
        /// does.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                _isSelected = value;
                Checkmark.gameObject.SetActive(_isSelected);
            }

            get { return _isSelected; }
        }

        /// <summary>
        /// The overlay is shown exactly when the button is not interactable.
        /// </summary>
        public bool Interactable
        {
            set
            {
                _button.interactable = value;
                if (_button.interactable)
                {
                    Overlay.gameObject.SetActive(false);
                }
                else
                {
                    Overlay.gameObject.SetActive(true);
                }
            }

            get { return _button.interactable; }
        }

        private Button _button;
        private int _index;
        private string _name = string.Empty;
        private string _id = string.Empty;
        private string _email = string.Empty;
        private bool _isSelected;

        #region Unity
        // Use this for initialization
        private void Awake()
        {
            _isPause = false;
            _isSelected = false;
            // Rows keep the loading indicator hidden while a picture loads.
            _showLoader = false;
            _button = GetComponent<Button>();
            Overlay.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Listeners are cleared before adding, so repeated enable cycles never stack duplicate
            // OnClick handlers.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(delegate
            {
                OnClick();
            });
        }
		
		private void OnDisable()
        {
			_button.onClick.RemoveAllListeners();
		}
        #endregion

        private void OnClick()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            _isSelected = !_isSelected;
            Checkmark.gameObject.SetActive(_isSelected);
            if (onSelectFriend != null)
            {
                onSelectFriend(this, _isSelected);
            }
        }

        /// <summary>
        /// Resets both load flags so a row reused for another friend becomes eligible for
        /// CanLoadInOrder again.
        /// </summary>
        public void SetupInfo(FacebookFriend data, bool isSelected = false)
        {
            _id = data.id;
            _name = data.name;
            _email = data.email;
            _isSelected = isSelected;
            CheckingName(data.name);
            Checkmark.gameObject.SetActive(_isSelected);
            _isLoaded = false;
            _isLoading = false;
        }

        /// <summary>
        /// Returns true only when it starts loading; since both arguments are empty, the base
        /// CheckingLoadImage shows the default picture at once, clears _isLoading and leaves
        /// _isLoaded false.
        /// </summary>
        public bool CanLoadInOrder()
        {
            if(gameObject.activeSelf && !_isLoaded && !_isLoading)
            {
                _isLoading = true;
                CheckingLoadImage(string.Empty, string.Empty);
                return true;
            }

            return false;
        }


        public delegate void OnSelectFriend(FriendList friend, bool isOn);     
    }
}
