/*
 * Asks the player, through a two-button popup, whether to request storage read/write or location
 * permission, and requests contacts permission directly, all through NativeManager. The two popup
 * methods act only while PanelManager's type is GAME_SELECTION and no popup, ad, first-time
 * tutorial, drawing or unviewed daily or draw state is in the way. Each popup is shown at most
 * once, because either answer sets a PlayerPrefs flag, and the answers are sent as Unity Analytics
 * custom events. The singleton is found or created on demand and kept across scene loads.
 */
using UnityEngine;
using TALNETRO;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace TALNETRO
{
    public class PermissionsManager : MonoBehaviour
    {
        private static PermissionsManager _instance;

        /// <summary>
        /// Returns the first PermissionsManager in the scene, or creates a GameObject named
        /// "PermissionsManager" with one. Awake then keeps it alive across scene loads.
        /// </summary>
        public static PermissionsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(PermissionsManager)) as PermissionsManager;
                    if (_instance == null)
                    {
                        GameObject container = new GameObject("PermissionsManager");
                        _instance = container.AddComponent<PermissionsManager>();
                    }
                }

                return _instance;
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void ShowReadAndWritePermissions()
        {
            // PanelManager.type reports the target panel during a transition, so this also passes
            // while the game selection panel is still opening.
            if (PanelManager.Instance.type == PANEL.GAME_SELECTION)
            {
                if (ForegroundManager.Instance.isPopupShow)
                {
                    return;
                }
                // Returns unless both the daily and the draw views have been seen and no drawing
                // is in progress.
                if (!PlayerProfile.IsDailyViewed || !PlayerProfile.IsDrawViewed || Constants.IS_DRAWING)
                {
                    return;
                }
                if (Constants.IS_FIRST_TIME_TUTORIAL)
                {
                    return;
                }
                if (TalnetroAdsManager.Instance.ShowingAd || TalnetroAdsManager.Instance.LoadingAd)
                {
                    return;
                }
                if (ForegroundManager.Instance.TalnetroAdIsOpen())
                {
                    return;
                }
                // Both conditions must hold: the permission is missing and the flag is not 1. A
                // missing key reads as 0, so a fresh install sees the popup.
                if (!HasReadAndWritePermissions() && PlayerPrefs.GetInt("rnwd", 0) != 1)
                {
                    string content = "To sync your tickets and your account across all of our Big Time apps we need to save to your media file.  Is that OK?";
                    string title = LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
                    string yesBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Yes");
                    string noBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");

                    // Yes and Cancel both store the flag first, so the popup never returns
                    // whatever the answer, even if the system request is later refused. Only Yes
                    // calls the native request. Both send an "Android_Permissions" event tagged
                    // READ_WRITE.
                    ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, content, title, yesBtn, noBtn, (obj) => {
                        PlayerPrefs.SetInt("rnwd", 1);
                        NativeManager.Instance.AskForReadAndWritePermission();
                        Analytics.CustomEvent("Android_Permissions", new Dictionary<string, object>
                        {
                            {"Type", "READ_WRITE"},
                            {"Answer", "Accept" }
                        });
                    }, (obj) => {
                        PlayerPrefs.SetInt("rnwd", 1);
                        Analytics.CustomEvent("Android_Permissions", new Dictionary<string, object>
                        {
                            {"Type", "READ_WRITE"},
                            {"Answer", "Reject" }
                        });
                    }, TextAnchor.UpperCenter);
                }
            }
        }

        /// <summary>
        /// Thin wrappers; the permission state comes from NativeManager.
        /// </summary>
        public bool HasReadAndWritePermissions()
        {
            return NativeManager.Instance.HasReadAndWritePermission();
        }

		/// <summary>
		/// Same gates and flow as the read/write popup, with its own PlayerPrefs flag and LOCATION
		/// as the analytics type.
		/// </summary>
		public void ShowLocationPermission()
        {
            if (PanelManager.Instance.type == PANEL.GAME_SELECTION)
            {
                if (ForegroundManager.Instance.isPopupShow)
                {
                    return;
                }
                if (!PlayerProfile.IsDailyViewed || !PlayerProfile.IsDrawViewed || Constants.IS_DRAWING)
                {
                    return;
                }
                if (Constants.IS_FIRST_TIME_TUTORIAL)
                {
                    return;
                }
                if (TalnetroAdsManager.Instance.ShowingAd || TalnetroAdsManager.Instance.LoadingAd)
                {
                    return;
                }
                if (ForegroundManager.Instance.TalnetroAdIsOpen())
                {
                    return;
                }
                if (!HasLocationPermissions() && PlayerPrefs.GetInt("adl", 0) != 1)
                {
                    string content = "Would you like to receive rewards based on your location?";
                    string title = LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
                    string yesBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Yes");
                    string noBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");

                    ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, content, title, yesBtn, noBtn, (obj) => {
                        PlayerPrefs.SetInt("adl", 1);
                        NativeManager.Instance.AskForDeviceLocationPermission();
                        Analytics.CustomEvent("Android_Permissions", new Dictionary<string, object>
                        {
                            {"Type", "LOCATION"},
                            {"Answer", "Accept" }
                        });
                    }, (obj) => {
                        PlayerPrefs.SetInt("adl", 1);
                        Analytics.CustomEvent("Android_Permissions", new Dictionary<string, object>
                        {
                            {"Type", "LOCATION"},
                            {"Answer", "Reject" }
                        });
                    }, TextAnchor.UpperCenter);
                }
            }
		}

        public bool HasLocationPermissions()
        {
            return NativeManager.Instance.HasLocationPermission();
        }

        /// <summary>
        /// Has none of the popup gates and no stored flag, so it asks the native layer again on
        /// every call while the permission is missing.
        /// </summary>
        public void ShowContactPermission()
        {
            if (!HasContactPermissions())
            {
                NativeManager.Instance.AskForDeviceContactsPermission();
            }
        }

        public bool HasContactPermissions()
        {
            return NativeManager.Instance.HasContactPermissions();
        }
    }
}
