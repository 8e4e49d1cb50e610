/*
 * Plays an Image through a list of sprites (a flip-book), forward or backward, once or looping.
 * SetSpriteFrame stops it on one frame; StartUpdate plays it from the start.
 */
using UnityEngine;

namespace TALNETRO
{
    public class AnimatedImageUI : AnimatedUIBase
    {
        public Sprite[] Frames;
        [Range(1f, 60f)]
        public float FramesPerSecond = 24f;

        private int _frame;
        private float _frameTime;

        private void Start()
        {
            ResetData();
        }

        protected override void UpdateData()
        {
            _frameTime += Time.deltaTime;
            // The sprite advances only once the accumulated time reaches one frame period: at 24
            // frames per second that is about 0.042 s. Resetting to zero rather than subtracting
            // the period drops any overshoot.
            if (_frameTime < 1f / FramesPerSecond)
            {
                return;
            }
            _frameTime = 0f;

            _frame += IsBackward ? -1 : 1;
            // Past either end, a looping animation wraps to the opposite end (10 frames forward:
            // 10 becomes 0) and sets _pause when StopFor is not negative; a one-shot animation
            // holds its last frame and stops.
            if (_frame < 0 || _frame >= Frames.Length)
            {
                if (IsLoop)
                {
                    _frame = IsBackward ? Frames.Length - 1 : 0;
                    _pause = StopFor >= 0f;
                }
                else
                {
                    _frame = IsBackward ? 0 : Frames.Length - 1;
                    _isStopPlaying = true;
                }
            }

            _image.sprite = Frames[_frame];
        }

        protected override void UpdateDataAfterPause()
        {
            // Redraws the frame that the wrap already chose once the base class's wait ends.
            _image.sprite = Frames[_frame];
        }

        protected override void ResetData()
        {
            // AutoPlaying decides whether play starts on its own; StartUpdate clears the stop flag
            // afterwards.
            _isStopPlaying = !AutoPlaying;
            _frame = IsBackward ? Frames.Length - 1 : 0;
            _frameTime = 0f;
            _image.sprite = Frames[_frame];

            base.ResetData();
        }

        /// <summary>
        /// Stops playback on the given frame, which must index into Frames; StartUpdate plays again
        /// from the start.
        /// </summary>
        public void SetSpriteFrame(int frame)
        {
            _isStopPlaying = true;
            _frame = frame;
            _image.sprite = Frames[_frame];
        }
    }
}
