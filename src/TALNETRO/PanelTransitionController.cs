/*
 * Animates the Panel on the same GameObject, which sets positions and durations through the
 * write-only properties and starts each animation with a Start method. Each slide or fade Start
 * method places the RectTransform at the slide's starting position or the panel at the fade
 * position with its starting alpha. It then raises a flag and zeroes a normalised timer. Update
 * advances that timer by deltaTime divided by the duration and lerps, lowering the flag when the
 * end value is reached. At most one slide advances per frame, the first raised flag winning in the
 * order in, out, to queue, from queue, but a fade can run alongside it. Panel reads the flags and
 * timers back to judge when it is open, closed or yields priority.
 */
using UnityEngine;

namespace TALNETRO
{
    public class PanelTransitionController : MonoBehaviour
    {
        Panel _myPanel = null;

        /// <summary>
        /// Both timers are fractions of the current duration rather than seconds: 0 at the start
        /// and 1 at the end.
        /// </summary>
        float _slideTime = 0f;
        float _fadeTime = 0f;

        bool _slideInPanel = false;
        bool _slideOutPanel = false;
        bool _slidingPanelToQueue = false;
        bool _slidingPanelFromQueue = false;

        bool _fadeInPanel = false;
        bool _fadeOutPanel = false;

        Vector3 _openPos;
        Vector3 _closedPos;
        Vector3 _queuedPos;
        Vector3 _fadeInPos;

        /// <summary>
        /// Durations in seconds. SlideOutTime also drives both queue slides.
        /// </summary>
        float _slideInTime;
        float _slideOutTime;

        float _timeToFadeIn;
        float _timeToFadeOut;

        RectTransform _myPanelRect = null;

        public float slideTime
        {
            get { return _slideTime; }
        }

        public float fadeTime
        {
            get { return _fadeTime; }
        }

        public bool SlidingInPanel
        {
            get { return _slideInPanel; }
        }

        public bool SlidingOutPanel
        {
            get { return _slideOutPanel; }
        }

        public bool SlidingPanelToQueue
        {
            get { return _slidingPanelToQueue; }
        }

        public bool SlidingPanelFromQueue
        {
            get { return _slidingPanelFromQueue; }
        }

        public bool FadingInPanel
        {
            get { return _fadeInPanel; }
        }

        public bool FadingOutPanel
        {
            get { return _fadeOutPanel; }
        }

        public Vector3 OpenPos
        {
            set
            {
                _openPos = value;
            }
        }

        public Vector3 ClosedPos
        {
            set
            {
                _closedPos = value;
            }
        }

        public Vector3 QueuedPos
        {
            set
            {
                _queuedPos = value;
            }
        }

        public Vector3 FadeInPos
        {
            set
            {
                _fadeInPos = value;
            }
        }

        public float SlideInTime
        {
            set { _slideInTime = value; }
        }

        public float SlideOutTime
        {
            set { _slideOutTime = value; }
        }

        public float TimeToFadeIn
        {
            set { _timeToFadeIn = value; }
        }

        public float TimeToFadeOut
        {
            set { _timeToFadeOut = value; }
        }

        void Awake()
        {
            // The fade methods and Update use _myPanel without a null check. Without a
            // RectTransform, Update does nothing at all, fades included.
            _myPanel = this.gameObject.GetComponent<Panel>();
            _myPanelRect = this.gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Also clears the slide-out flag, so a pending slide out does not resume once this slide
        /// in ends.
        /// </summary>
        public void StartSlidingInPanel()
        {
            if (_myPanelRect != null)
            {
                _myPanelRect.anchoredPosition3D = _closedPos;

                _slideInPanel = true;
                _slideOutPanel = false;
                _slideTime = 0f;
            }
        }

        public void StartSlidingOutPanel()
        {
            if (_myPanelRect != null)
            {
                _myPanelRect.anchoredPosition3D = _openPos;

                _slideOutPanel = true;
                _slideTime = 0f;
            }
        }

        public void StartSlidingPanelToQueue()
        {
            if (_myPanelRect != null)
            {
                // A queue slide always starts from the open position, whatever the current
                // position is.
                _myPanelRect.anchoredPosition3D = _openPos;

                _slidingPanelToQueue = true;
                _slideTime = 0f;
            }
        }

        public void StartSlidingPanelFromQueue()
        {
            if (_myPanelRect != null)
            {
                _myPanelRect.anchoredPosition3D = _queuedPos;

                _slidingPanelFromQueue = true;
                _slideTime = 0f;
            }
        }

        /// <summary>
        /// Alpha is set to 0 and the panel is placed at _fadeInPos (the origin, as Panel.Init sets
        /// it), so a fade runs in place.
        /// </summary>
        public void StartFadingInPanel()
        {
            _myPanel.canvasGroup.alpha = 0f;
            if (_myPanelRect != null)
            {
                _myPanelRect.anchoredPosition3D = _fadeInPos;
            }

            _fadeInPanel = true;
            _fadeTime = 0f;
        }

        public void StartFadingOutPanel()
        {
            _myPanel.canvasGroup.alpha = 1f;
            if (_myPanelRect != null)
            {
                _myPanelRect.anchoredPosition3D = _fadeInPos;
            }

            _fadeOutPanel = true;
            _fadeTime = 0f;
        }

        /// <summary>
        /// Example: with _slideInTime 0.5 at 60 fps, each frame adds about 0.033, so t reaches 1
        /// after about 30 frames. Vector3.Lerp clamps t at 1 and holds the end position.
        /// </summary>
        void Update()
        {
            if (_myPanelRect != null)
            {
                if (_slideInPanel)
                {
                    _slideTime += Time.deltaTime / _slideInTime;
                    _myPanelRect.anchoredPosition3D = Vector3.Lerp(_closedPos, _openPos, _slideTime);

                    // Slide in checks the whole vector, while the other slides compare only x.
                    if (_myPanelRect.anchoredPosition3D == _openPos)
                    {
                        _slideInPanel = false;
                    }
                }
                else if (_slideOutPanel)
                {
                    _slideTime += Time.deltaTime / _slideOutTime;
                    _myPanelRect.anchoredPosition3D = Vector3.Lerp(_openPos, _closedPos, _slideTime);

                    if (_myPanelRect.anchoredPosition3D.x == _closedPos.x)
                    {
                        _slideOutPanel = false;
                    }
                }
                else if (_slidingPanelToQueue)
                {
                    _slideTime += Time.deltaTime / _slideOutTime;
                    _myPanelRect.anchoredPosition3D = Vector3.Lerp(_openPos, _queuedPos, _slideTime);

                    if (_myPanelRect.anchoredPosition3D.x == _queuedPos.x)
                    {
                        _slidingPanelToQueue = false;
                    }
                }
                else if (_slidingPanelFromQueue)
                {
                    _slideTime += Time.deltaTime / _slideOutTime;
                    _myPanelRect.anchoredPosition3D = Vector3.Lerp(_queuedPos, _openPos, _slideTime);

                    if (_myPanelRect.anchoredPosition3D.x == _openPos.x)
                    {
                        _slidingPanelFromQueue = false;
                    }
                }

                if (_fadeInPanel)
                {
                    _fadeTime += Time.deltaTime / _timeToFadeIn;
                    // Alpha follows the timer directly: with a 0.5 s fade, alpha is 0.5 after 0.25
                    // s.
                    _myPanel.canvasGroup.alpha = 1f * _fadeTime;

                    if (_myPanel.canvasGroup.alpha >= 1f)
                    {
                        _fadeInPanel = false;
                    }
                }
                else if (_fadeOutPanel)
                {
                    _fadeTime += Time.deltaTime / _timeToFadeOut;
                    _myPanel.canvasGroup.alpha = 1f * (1f - _fadeTime);

                    if (_myPanel.canvasGroup.alpha <= 0f)
                    {
                        _fadeOutPanel = false;
                    }
                }
            }
        }
    }
}
