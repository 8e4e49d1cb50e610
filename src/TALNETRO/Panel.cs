/*
 * Serves as the abstract base for UI panels that open and close by fading a CanvasGroup, sliding a
 * RectTransform, or both. The per-frame animation is handed to a PanelTransitionController on the
 * same GameObject. Init must run first: it caches the CanvasGroup, the child buttons and the
 * controller (adding one if missing), and makes the panel a fading panel. Subclasses then set
 * their own flags and call InitiliazeTransition to push timings and, for sliding panels,
 * off-screen positions. Open and Close start the animations. Update polls the controller, alpha
 * and position to settle the opening, closing, open and priority flags, and deactivates the
 * GameObject when a close finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class Panel : MonoBehaviour
    {
        /// <summary>
        /// Minimum length accepted by ValidatePassword: a 3-character password passes and a
        /// 2-character one fails.
        /// </summary>
        protected const int PASSWORD_MIN_CHAR = 3;

        /// <summary>
        /// Read-only to other classes through ShowGameIcons and true unless a subclass changes it.
        /// </summary>
        protected bool _showGameIcons = true;

        protected PANEL _panelType;
        protected PanelTransitionController _panelTransitionController = null;

        protected CanvasGroup _canvasGroup;

        /// <summary>
        /// Every Button under this panel, inactive ones included, collected once by Init;
        /// EnabledDisabledButtons walks this array.
        /// </summary>
        protected Button[] _buttons;

        protected bool _isShowStripPanel = false;
        protected bool _isConnect = false;

        /// <summary>
        /// Anchored positions for a sliding panel, filled by InitiliazeTransition. Open is the
        /// origin, closed is one canvas width to the right and queued is one canvas width to the
        /// left. Update compares only their x against the live position.
        /// </summary>
        protected Vector3 _openPos;
        protected Vector3 _closedPos;
        protected Vector3 _queuedPos;

        /// <summary>
        /// Becomes true only once Update sees the opening animation finished. It becomes false
        /// again when a close completes or OnDisabled runs.
        /// </summary>
        protected bool _open = false;

        protected bool _isFadeInPanel = false;
        protected bool _isSlideInPanel = false;

        /// <summary>
        /// _opening and _closing are raised by the start helpers and re-raised by Update while the
        /// controller reports a running animation. Update lowers them when the target alpha and
        /// position are reached.
        /// </summary>
        protected bool _opening = false;
        protected bool _closing = false;
        protected bool _closed = false;
        /// <summary>
        /// Set by Open and cleared by Update partway through a close, so the next panel can take
        /// over before this one has fully left.
        /// </summary>
        protected bool _hasPriority = false;

        protected float _slideInTime = 0.5f;
        protected float _slideOutTime = 0.5f;
        /// <summary>
        /// Compared in Update against the controller's normalised slideTime, not seconds. With a
        /// 0.5 s slide out, 0.25 is reached after about 0.125 s.
        /// </summary>
        protected float _transitionToNextPanelSlideTime = 0.25f;

        protected float _timeToFadeIn = 0.5f;
        protected float _timeToFadeOut = 0.5f;
        protected float _transitionToNextPanelFadeTime = 0.25f;

        RectTransform _myRectTrans;

        public bool isOpen
        {
            get { return _open; }
        }

        public bool isFadeInPanel
        {
            get { return _isFadeInPanel; }
        }

        public bool isSlideInPanel
        {
            get { return _isSlideInPanel; }
        }

        public bool ShowGameIcons
        {
            get { return _showGameIcons; }
        }

        public bool isOpening
        {
            get { return _opening; }
        }
        public bool isClosing
        {
            get { return _closing; }
        }

        public bool isClosed
        {
            get { return _closed; }
        }

        public bool hasPriority
        {
            get { return _hasPriority; }
        }

        public PANEL type
        {
            get { return _panelType; }
        }

        public CanvasGroup canvasGroup
        {
            get { return _canvasGroup; }
        }

        public bool isShowStripPanel
        {
            get { return _isShowStripPanel; }
        }

        public bool isConnect
        {
            // Write-only. Each assignment immediately calls UpdateConnection so subclasses can
            // react; the base version does nothing.
            set
            {
                _isConnect = value;
                UpdateConnection();
            }
        }

        /// <summary>
        /// Components are fetched only when their field is still null, so calling Init again keeps
        /// earlier references. Any Animator on the panel object is disabled here, leaving the
        /// CanvasGroup and RectTransform to the scripted transitions.
        /// </summary>
        public virtual void Init()
        {
            if (GetComponent<Animator>() != null)
            {
                GetComponent<Animator>().enabled = false;
            }

            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }

            if (_buttons == null)
            {
                _buttons = GetComponentsInChildren<Button>(true);
            }

            if (_panelTransitionController == null)
            {
                _panelTransitionController = GetComponent<PanelTransitionController>();
                if (_panelTransitionController == null)
                {
                    // The newly added controller is read back with GetComponent so the field
                    // points at it.
                    gameObject.AddComponent<PanelTransitionController>();
                    _panelTransitionController = GetComponent<PanelTransitionController>();
                }
            }

            _myRectTrans = this.gameObject.GetComponent<RectTransform>();

            if (_panelTransitionController != null && _myRectTrans != null)
            {
                // All controller positions start at the origin. A fading-only panel keeps them, so
                // each fade places the panel at the origin.
                _panelTransitionController.OpenPos = Vector3.zero;
                _panelTransitionController.ClosedPos = Vector3.zero;
                _panelTransitionController.FadeInPos = Vector3.zero;
            }

            // Base Init always makes the panel fade; a subclass adds sliding by setting
            // _isSlideInPanel before InitiliazeTransition.
            _isFadeInPanel = true;
            _closing = false;
        }

        /// <summary>
        /// Copies fade timings to the controller for any panel that has a parent. Sliding panels
        /// also take their positions from a Canvas found on the parent or the grandparent. The
        /// method needs the controller from Init and the final _isSlideInPanel value. Without a
        /// Canvas, the slide positions stay at the origin that Init set.
        /// </summary>
        protected void InitiliazeTransition()
        {
            if (this.gameObject.transform.parent != null
                && _panelTransitionController != null)
            {
                _panelTransitionController.TimeToFadeIn = _timeToFadeIn;
                _panelTransitionController.TimeToFadeOut = _timeToFadeOut;

                if (_isSlideInPanel)
                {
                    _panelTransitionController.SlideInTime = _slideInTime;
                    _panelTransitionController.SlideOutTime = _slideOutTime;

                    if (this.gameObject.transform.parent != null)
                    {
                        Canvas mainCanvas = this.gameObject.transform.parent.GetComponent<Canvas>();

                        if (mainCanvas == null && this.gameObject.transform.parent.transform.parent != null)
                        {
                            mainCanvas = this.gameObject.transform.parent.transform.parent.GetComponent<Canvas>();
                        }

                        if (mainCanvas != null)
                        {
                            _panelTransitionController.OpenPos = _openPos = Vector3.zero;

                            RectTransform mainCanvasRectTransform = mainCanvas.GetComponent<RectTransform>();

                            if (mainCanvasRectTransform != null)
                            {
                                // Uses sizeDelta.x as the canvas width. For a 1080-wide canvas,
                                // closed x is 1080 and queued x is -1080, with open at 0.
                                _panelTransitionController.ClosedPos = _closedPos = new Vector3(mainCanvasRectTransform.sizeDelta.x, _openPos.y, _openPos.z);
                                _panelTransitionController.QueuedPos = _queuedPos = new Vector3(-mainCanvasRectTransform.sizeDelta.x, _openPos.y, _openPos.z);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base version clears existing listeners first, so overrides that call base before
        /// adding never register a handler twice.
        /// </summary>
        public virtual void AddListeners()
        {
            RemoveListeners();
        }

        public abstract void RemoveListeners();

        protected virtual void UpdateConnection()
        {
        }

        /// <summary>
        /// Runs before switching panels: it detaches listeners, stops this panel's coroutines and
        /// then disables the buttons.
        /// </summary>
        public virtual void Cleanup()
        {
            RemoveListeners();
            StopAllCoroutines();
            EnabledDisabledButtons(false);
        }

        /// <summary>
        /// Meant to be called from a subclass's OnEnable, as Pause does.
        /// </summary>
        protected void OnEnabled()
        {
            _closed = false;
        }

        /// <summary>
        /// Called from a subclass's OnDisable, including when Update deactivates the object at the
        /// end of a close. It resets the state flags and, with deemphasized UI on, slides the
        /// current UIs out with an argument of 2.
        /// </summary>
        protected void OnDisabled()
        {
            _open = false;
            _closed = true;
            _closing = false;

	        if (MiniGameProperties.Instance.DeemphasizedUI())
	        {
		        DeemphasizedUIManager.Instance.SlideOutCurrentUIs(2f);
	        }
        }

        /// <summary>
        /// A FREE_STUFF panel decides here whether to slide, sliding only when the current panel is
        /// GAME_SELECTION. Its mode therefore follows whatever was showing at open time. A panel
        /// that both slides and fades runs both animations together. openingFromQueue makes it
        /// enter from the queued (left) position instead of the closed (right) one.
        /// </summary>
        public virtual void Open(bool openingFromQueue = false)
        {
            if (_panelType == PANEL.FREE_STUFF)
            {
                _isSlideInPanel = PanelManager.Instance.currentPanel.type == PANEL.GAME_SELECTION ? true : false;
            }

            if (_isSlideInPanel)
            {
                if (openingFromQueue) SlidePanelFromQueue();
                else SlideInPanel();
            }

            if (_isFadeInPanel)
            {
                FadeInPanel();
            }

            _hasPriority = true;
        }

        public virtual void Close(bool openingSlidingChild = false)
        {
            if (_isSlideInPanel)
            {
                // When a sliding child is opening, this panel exits left to the queued position
                // instead of right to closed. It can then later return with Open(true).
                if (openingSlidingChild) SlidePanelToQueue();
                else SlideOutPanel();
            }

            if (_isFadeInPanel)
            {
                FadeOutPanel();
            }
        }

        /// <summary>
        /// Outside the game scene, this picks background music by panel type. Winner panels and the
        /// daily bonus panel get their own loops, and in the non-single-game build every other
        /// panel gets the main menu loop. Each loop starts only if it is not already playing, so
        /// reopening a panel does not restart its music. Buttons are enabled afterwards, which
        /// wires their listeners.
        /// </summary>
        public virtual void OnPanelReady()
        {
            if (((!ExclusiveConstants.SINGLE_GAME_PLATFORM
                  && SceneManager.Instance.currentScene != SCENE.GAME)
                 || ExclusiveConstants.SINGLE_GAME_PLATFORM
                 && PlatformPanelManager.Instance.currentScene != SCENE.GAME))
            {
                if (_panelType == PANEL.WINNERS
                    || _panelType == PANEL.WINNER)
                {
                    if (!AudioManager.IsPlaying("Winner Page BGM Loop NORM", SoundType.MUSIC))
                    {
                        AudioManager.StopSoundOfType(SoundType.MUSIC);
                        AudioManager.PlayLoop("Audio/BGM/Shell/Winner Page BGM Loop NORM", SoundType.MUSIC, 0.5f);
                    }
                }
                else if (_panelType == PANEL.DAILY_BONUS)
                {
                    if (!AudioManager.IsPlaying("DB BGM1 LOOP", SoundType.MUSIC))
                    {
                        AudioManager.StopSoundOfType(SoundType.MUSIC);
                        AudioManager.PlayLoop("Audio/BGM/DailyBonus/DB BGM1 LOOP", SoundType.MUSIC, 0.5f);
                    }
                }
                else if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    if (!string.IsNullOrEmpty(string.Empty))
                    {
                        string pathToMainMenuSound = string.Empty;
                        if (!AudioManager.IsPlaying(string.Empty, SoundType.MUSIC))
                        {
                            AudioManager.StopSoundOfType(SoundType.MUSIC);
                            AudioManager.PlayLoop(pathToMainMenuSound, SoundType.MUSIC, 0.5f);
                        }
                    }

                    if ( string.IsNullOrEmpty(string.Empty) || string.IsNullOrEmpty(string.Empty))
                    {
                        AudioManager.StopSoundOfType(SoundType.MUSIC);
                    }
                }
                else
                {
                    if (!AudioManager.IsPlaying("BT Main Menu BGM Loop NORM", SoundType.MUSIC))
                    {
                        AudioManager.StopSoundOfType(SoundType.MUSIC);
                        AudioManager.PlayLoop("Audio/BGM/Shell/BT Main Menu BGM Loop NORM", SoundType.MUSIC, 0.5f);
                    }
                }
            }

            EnabledDisabledButtons(true);
        }

        /// <summary>
        /// Cleanup runs first so this panel's listeners and coroutines are gone before the manager
        /// opens the next panel.
        /// </summary>
        protected void OpenPanel(PANEL panelType)
        {
            Cleanup();
            PanelManager.Instance.OpenPanel(panelType);
        }

        protected void OpenLastPanel()
        {
            Cleanup();
            PanelManager.Instance.OpenLastPanel();
        }

        /// <summary>
        /// Only buttons that have an Animator trigger anything. Disabling removes all listeners,
        /// while enabling re-enables that button's Animator and re-adds listeners. AddListeners
        /// clears first, so repeating this per button still leaves one registration per handler. If
        /// no button has an Animator, listeners are neither added nor removed here.
        /// </summary>
        public void EnabledDisabledButtons(bool value)
        {
            if (_buttons != null)
            {
                for (int i = 0; i < _buttons.Length; i++)
                {
                    if (_buttons[i].animator != null)
                    {
                        if (!value)
                        {
                            RemoveListeners();
                        }
                        else
                        {
                            _buttons[i].animator.enabled = true;
                            AddListeners();
                        }
                    }
                }
            }
        }

        public static bool ValidateEmail(string email)
        {
            return Utilities.IsEmailValid(email);
        }

        /// <summary>
        /// Only the length counts, and a null password throws NullReferenceException.
        /// </summary>
        public static bool ValidatePassword(string password)
        {
            if (password.Length >= PASSWORD_MIN_CHAR)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses C# string equality, which is ordinal and case-sensitive; two nulls count as a
        /// match.
        /// </summary>
        public static bool ValidatePasswordMatch(string password1, string password2)
        {
            if (password1 == password2)
            {
                return true;
            }

            return false;
        }

        IEnumerator WaitForNormalState(Animator ani)
        {
            while (!ani.isActiveAndEnabled)
            {
                yield return new WaitForEndOfFrame();
            }

            ani.SetTrigger("Normal");

            while (!ani.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
            {
                yield return new WaitForEndOfFrame();
            }

            ani.enabled = false;
        }

        /// <summary>
        /// Each start helper begins a controller animation and sets _opening or _closing at once,
        /// so Update treats the panel as transitioning right away. Every helper does nothing when
        /// there is no controller.
        /// </summary>
        void SlideInPanel()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartSlidingInPanel();
                _opening = true;
                _closing = false;
            }
        }

        void SlideOutPanel()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartSlidingOutPanel();
                _opening = false;
                _closing = true;
            }
        }

        void SlidePanelToQueue()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartSlidingPanelToQueue();
                _opening = false;
                _closing = true;
            }
        }

        void SlidePanelFromQueue()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartSlidingPanelFromQueue();
                _opening = true;
                _closing = false;
            }
        }

        void FadeInPanel()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartFadingInPanel();
                _opening = true;
                _closing = false;
            }
        }

        void FadeOutPanel()
        {
            if (_panelTransitionController != null)
            {
                _panelTransitionController.StartFadingOutPanel();
                _opening = false;
                _closing = true;
            }
        }

        /// <summary>
        /// The controller flags re-raise _opening or _closing while an animation runs. When
        /// opening, the panel counts as open only after every active mode has finished: slide x at
        /// open x and alpha at 1.
        /// </summary>
        protected virtual void Update()
        {
            if (_panelTransitionController != null)
            {
                if (_panelTransitionController.SlidingInPanel) _opening = true;
                else if (_panelTransitionController.SlidingPanelFromQueue) _opening = true;
                else if (_panelTransitionController.SlidingOutPanel) _closing = true;
                else if (_panelTransitionController.SlidingPanelToQueue) _closing = true;

                if (_panelTransitionController.FadingInPanel) _opening = true;
                else if (_panelTransitionController.FadingOutPanel) _closing = true;

                if (_opening)
                {
                    if ((_isSlideInPanel && _myRectTrans.anchoredPosition3D.x != _openPos.x) ||
                        (_isFadeInPanel && _canvasGroup.alpha < 1f))
                    {
                        _open = false;
                    }
                    else
                    {
                        _open = true;
                        _opening = false;
                    }
                }
                else if (_closing)
                {
                    // A sliding close ends at either the closed or the queued x, so closing to the
                    // queue and closing out both finish here.
                    if ((_isSlideInPanel && _myRectTrans.anchoredPosition3D.x != _closedPos.x && _myRectTrans.anchoredPosition3D.x != _queuedPos.x) ||
                        (_isFadeInPanel && _canvasGroup.alpha > 0f))
                    {
                        _open = true;
                    }
                    else
                    {
                        _open = false;
                        _closing = false;
                        // Deactivating the object stops this Update and triggers the subclass
                        // OnDisable, which calls OnDisabled.
                        gameObject.SetActive(false);
                    }

                    // A queue slide drops priority immediately because its threshold is 0. A slide
                    // out waits for normalised time 0.25. Fading-only panels use fadeTime against
                    // 0.25, while panels that both slide and fade are judged by slideTime alone.
                    if (_isSlideInPanel)
                    {
                        float transitionTime = _transitionToNextPanelSlideTime;

                        if (_panelTransitionController.SlidingPanelToQueue)
                        {
                            transitionTime = 0f;
                        }

                        if (_panelTransitionController.slideTime >= transitionTime)
                        {
                            _hasPriority = false;
                        }
                    }
                    else
                    {
                        if (_panelTransitionController.fadeTime >= _transitionToNextPanelFadeTime)
                        {
                            _hasPriority = false;
                        }
                    }
                }
            }
        }
    }
}
