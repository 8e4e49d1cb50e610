// Stand-in for the Unity engine: Input (pointer, touches, keys), fed by the device stand-in between frames. Renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// The one pointer is mouse button 0 and touch 0. The feed (PointerDown, PointerMove, PointerUp, KeyDown, KeyUp)
    /// is queued and applied before the next frames, each Down/Up alone in its frame (moves before it in the frame before), so
    /// every edge is seen for one whole frame.
    /// </summary>
    public static class Input
    {
        private static readonly Queue<(bool edge, Action apply)> _feed = new Queue<(bool edge, Action apply)>();
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static bool _held, _down, _up;
        private static Vector3 _position, _lastPosition;

        static Input()
        {
            EngineLoop.BeforeFrame += BeforeFrame;
            EngineLoop.AfterFrame += AfterFrame;
        }

        #region Feed
        public static void PointerDown(Vector3 screenPos)
        {
            _feed.Enqueue((true, () => { _position = screenPos; _held = _down = true; }));
        }

        public static void PointerMove(Vector3 screenPos)
        {
            _feed.Enqueue((false, () => _position = screenPos));
        }

        public static void PointerUp()
        {
            _feed.Enqueue((true, () => { _held = false; _up = true; }));
        }

        public static void KeyDown(KeyCode key)
        {
            _feed.Enqueue((true, () => { _keys.Add(key); _keysDown.Add(key); }));
        }

        public static void KeyUp(KeyCode key)
        {
            _feed.Enqueue((true, () => { _keys.Remove(key); _keysUp.Add(key); }));
        }

        private static void BeforeFrame()
        {
            for (bool applied = false; _feed.Count > 0 && !(applied && _feed.Peek().edge); applied = true)
            {
                (bool edge, Action apply) next = _feed.Dequeue();
                next.apply();
                if (next.edge)
                {
                    break;
                }
            }
        }

        private static void AfterFrame()
        {
            _down = _up = false;
            _keysDown.Clear();
            _keysUp.Clear();
            _lastPosition = _position;
        }
        #endregion

        /// <summary>
        /// The z of the position is whatever the feed passed in; Unity's mousePosition always has a
        /// z of 0.
        /// </summary>
        public static Vector3 mousePosition => _position;
        /// <summary>
        /// Only button 0 exists here, so GetMouseButton, GetMouseButtonDown and GetMouseButtonUp
        /// give false for any other button, whereas Unity also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static bool GetKey(KeyCode key) => _keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        /// <summary>
        /// At most one touch is reported here, with fingerId 0, and it follows the single pointer;
        /// Unity reports one touch per finger on the screen.
        /// </summary>
        public static Touch[] touches
        {
            get
            {
                if (!_held && !_up)
                {
                    return new Touch[0];
                }

                TouchPhase phase = _down ? TouchPhase.Began : _up ? TouchPhase.Ended : _position != _lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { position = _position, deltaPosition = _position - _lastPosition, phase = phase } };
            }
        }
    }
}
