/*
 * Drives the lobby daily bonus button through its own raycast input. Update turns mouse down and
 * up over the button into PressButton, ReleaseButton and ClickButton. A click asks the server for
 * the bonus, either at once or after the daily popup confirms. OnDaily receives the reply through
 * a static event. A failure makes the button usable again, while a success stores the parsed
 * DailyInfo in Constants.DAILY_INFO and switches to the daily scene.
 */
using UnityEngine;

namespace TALNETRO
{
    public class DailyButton : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance shares it and it outlives scene loads; it separates the first
        /// initialization in the process from later ones.
        /// </summary>
        private static bool isInit = false;

        public Camera myCamera;
        [Space]
        public Animator animator;
        public ParticleSystem particle;

        /// <summary>
        /// _isDown holds between press and release, and _isClick blocks further requests until
        /// OnDaily, the popup or the lobby's next showing (OnEnable) clears it. _isEnabled gates all input in Update.
        /// </summary>
        private bool _isDown;
        private bool _isClick;
        private bool _isEnabled;

        private int _enableParameterId;

        /// <summary>
        /// The press animation variant depends on whether today's bonus was already viewed; _isDown
        /// stops repeated presses from replaying it.
        /// </summary>
        public void PressButton()
        {
            if (!_isDown)
            {
                _isDown = true;

                if (PlayerProfile.IsDailyViewed)
                {
                    animator.Play("OnPressDisable");
                }
                else
                {
                    animator.Play("OnPressEnable");
                }
            }
        }

        public void ReleaseButton()
        {
            if (_isDown)
            {
                _isDown = false;

                if (PlayerProfile.IsDailyViewed)
                {
                    animator.Play("OnReleaseDisable");
                }
                else
                {
                    animator.Play("OnReleaseEnable");
                }
            }
        }

        /// <summary>
        /// Needs the button released first, which is why Update calls ReleaseButton before this.
        /// </summary>
        public void ClickButton()
        {
            if (!_isClick && !_isDown)
            {
                _isClick = true;

                ForegroundManager.Instance.PlayTouchEffectForwardSound();

                // The attention particle is hidden as soon as the button is used.
                particle.Stop();
                particle.Clear();
                particle.gameObject.SetActive(false);

                PlatformDebugConsole.Print("PlayerProfile.isDailyViewed = " + PlayerProfile.IsDailyViewed);

                // An unviewed bonus is requested at once. A viewed one clears the stored result
                // and opens the popup, whose callback either repeats the request or frees the
                // button for another click.
                if (!PlayerProfile.IsDailyViewed)
                {
                    ForegroundManager.Instance.ShowLoader(true, false);

                    animator.SetBool(_enableParameterId, !PlayerProfile.IsDailyViewed);

                    NetworkCommunication.Instance.GetDailyBonus();
                }
                else
                {
                    Constants.DAILY_INFO = null;
                    ForegroundManager.Instance.OpenStaticPopupWithBool(POPUP.DAILY, delegate (bool isCountdown)
                    {
                        if (isCountdown)
                        {
                            ForegroundManager.Instance.ShowLoader(true, false);

                            animator.SetBool(_enableParameterId, !PlayerProfile.IsDailyViewed);

                            NetworkCommunication.Instance.GetDailyBonus();
                        }
                        else
                        {
                            _isClick = false;
                        }
                    });
                }
            }
        }

        private void OnEnable()
        {
            if (!isInit)
            {
                isInit = true;
                _isEnabled = false;
            }
            else
            {
                _isEnabled = true;
            }
            _isClick = false;

            // Subcribe OnDaily event
            NetworkCommunication.OnDaily += OnDaily;

            // Subscribe isDailyViewed event
            StripPanel.onUpdateDailyBonus += OnUpdateDaily;

            // Subscribe isDailyViewed event if time event occurred
            StripPanel.onUpdateDailyButton += OnUpdateDailyButton;

            // Syncs the animator and particle with the current viewed state right away instead of
            // waiting for an event.
            OnUpdateDailyButton();
        }

        /// <summary>
        /// Removes every handler added in OnEnable. The events are static, so otherwise a disabled
        /// or destroyed button would still be called.
        /// </summary>
        private void OnDisable()
        {
            particle.Stop();
            particle.Clear();
            particle.gameObject.SetActive(false);

            // Unsubscribe OnDaily event
            NetworkCommunication.OnDaily -= OnDaily;

            // Unsubscribe isDailyViewed event
            StripPanel.onUpdateDailyBonus -= OnUpdateDaily;

            // Unsubscribe isDailyViewed event if time event occurred
            StripPanel.onUpdateDailyButton -= OnUpdateDailyButton;
        }

        /// <summary>
        /// Unlike OnUpdateDailyButton, this also turns input back on.
        /// </summary>
        private void OnUpdateDaily()
        {
            animator.SetBool(_enableParameterId, !PlayerProfile.IsDailyViewed);
            _isEnabled = true;
            particle.gameObject.SetActive(!PlayerProfile.IsDailyViewed);
        }

        private void OnUpdateDailyButton()
        {
            animator.SetBool(_enableParameterId, !PlayerProfile.IsDailyViewed);
            particle.gameObject.SetActive(!PlayerProfile.IsDailyViewed);
        }

        /// <summary>
        /// An empty reply means failure and DAILY_USED means the bonus was already claimed; both
        /// leave the button usable with no stored result. Any other text is parsed as DailyInfo
        /// JSON. In that case _isClick stays set and input is disabled, so the button cannot fire
        /// again during the scene switch; OnEnable frees it when the lobby shows again.
        /// </summary>
        private void OnDaily(string data)
        {
            ForegroundManager.Instance.HideLoader();

            if (data == string.Empty)
            {
                _isEnabled = true;
                _isClick = false;

                Debug.Log("FAILED");

                Constants.DAILY_INFO = null;
                OnUpdateDailyButton();
            }
            else if (data == "DAILY_USED")
            {
                _isEnabled = true;
                _isClick = false;

                Debug.Log("ALREADY USED");

                PlayerProfile.IsDailyViewed = true;
                Constants.DAILY_INFO = null;
                OnUpdateDailyButton();
            }
            else
            {
                _isEnabled = false;
                PlayerProfile.IsDailyViewed = true;

                Constants.DAILY_INFO = Newtonsoft.Json.JsonConvert.DeserializeObject<LanlaTix.DailyInfo>(data);

                var dailyInfo = Constants.DAILY_INFO.GetValueOrDefault();
                PlatformDebugConsole.Print("Constants.DAILY_INFO.multiplier = " + dailyInfo.multiplier);

                PlayerPrefs.SetInt("BigTimeDailyBonusMultiply", dailyInfo.multiplier);


                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    PlatformPanelManager.Instance.SwitchScene(SCENE.DAILY, PANEL.NONE);
                }
                else
                {
                    SceneManager.Instance.SwitchScene(SCENE.DAILY, PANEL.NONE);
                }
            }
        }

        /// <summary>
        /// Sets _isEnabled to false only on the first initialization in the process, and caches the
        /// Enable parameter hash used by every SetBool call.
        /// </summary>
        private void Awake()
        {
            if (!isInit)
            {
                isInit = true;
                _isEnabled = false;
            }
            else
            {
                _isEnabled = true;
            }

            _isClick = false;
            _isDown = false;
            _enableParameterId = Animator.StringToHash("Enable");
        }

        private void Update()
        {
            // Input is ignored while a loader or popup is showing or while _isEnabled is false.
            if (!ForegroundManager.Instance.isLoading && !ForegroundManager.Instance.isPopupShow && _isEnabled)
            {
                Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            PressButton();
                        }
                        else if (Input.GetMouseButtonUp(0) && _isDown)
                        {
                            // The release must come first, because ClickButton refuses to run
                            // while _isDown is set.
                            ReleaseButton();
                            ClickButton();
                        }
                    }
                }

                // Releasing anywhere else ends the press without a click. After a click, the
                // release above has already cleared _isDown.
                if (_isDown && Input.GetMouseButtonUp(0))
                {
                    ReleaseButton();
                }
            }
        }
    }
}
