/*
 * Base of the UI animations that step through data each frame (MovementImageUI, AnimatedImageUI).
 * Update calls UpdateData until the animation stops. A subclass sets _pause at a loop end; when
 * StopFor is not negative the animation then waits StopFor seconds, calls UpdateDataAfterPause
 * and goes on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public abstract class AnimatedUIBase : MonoBehaviour
    {
        public bool IsBackward;
        public bool IsLoop;
        public bool AutoPlaying;
        /// <summary>
        /// Seconds to wait at each loop end; negative means no wait.
        /// </summary>
        public float StopFor = -1f;

        protected bool _pause;
        protected bool _isStopPlaying;
        protected Image _image;

        private float _pauseTime;

        protected abstract void UpdateData();

        protected abstract void UpdateDataAfterPause();

        protected virtual void ResetData()
        {
            _pause = false;
            _pauseTime = 0f;
        }

        /// <summary>
        /// Starts the animation from its beginning.
        /// </summary>
        public void StartUpdate()
        {
            ResetData();
            _isStopPlaying = false;
        }

        protected virtual void Awake()
        {
            _image = GetComponent<Image>();
        }

        protected virtual void Update()
        {
            if (_isStopPlaying)
            {
                return;
            }

            if (_pause)
            {
                _pauseTime += Time.deltaTime;
                if (_pauseTime >= StopFor)
                {
                    _pause = false;
                    _pauseTime = 0f;
                    UpdateDataAfterPause();
                }
                return;
            }

            UpdateData();
        }
    }
}
