// Stand-in for the Unity engine: Animator (parameters and the state last played) and the legacy Animation. Animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        /// <summary>Length of a state: it has no clip, so Unity's empty-state length of one second.</summary>
        private const float StateLength = 1f;

        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private int _state;
        private float _stateStart;

        public float speed = 1f;

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _parameters.TryGetValue(id, out object v) && (bool)v;
        public void SetInteger(string name, int value) => _parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(StringToHash(name), out object v) ? (int)v : 0;
        public void SetTrigger(string name) => _parameters[StringToHash(name)] = true;

        public void Play(string stateName)
        {
            _state = StringToHash(stateName);
            _stateStart = Time.time;
        }

        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(_state, (Time.time - _stateStart) * speed / StateLength);
    }

    public struct AnimatorStateInfo
    {
        private readonly int _state;

        internal AnimatorStateInfo(int state, float normalizedTime)
        {
            _state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) => Animator.StringToHash(name) == _state;
    }

    public sealed class Animation : Behaviour
    {
        /// <summary>There are no clips to play: nothing starts, so isPlaying stays false.</summary>
        public bool Play(string animation) => false;

        public bool isPlaying => false;
    }
}
