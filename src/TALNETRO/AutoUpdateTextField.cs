/*
 * A ticket count text that counts up (or down) to a new value over countTime, or jumps to it.
 * Setting the same target again keeps the count running, so callers may set it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    [RequireComponent(typeof(Text))]
    public class AutoUpdateTextField : MonoBehaviour
    {
        public float countTime = 1f;

        private Text _text;
        private long _from;
        private long _current;
        private long _target;
        private float _time;

        public void UpdateAverageTicket(long amount, bool isAnimate)
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }

            if (!isAnimate)
            {
                _from = _current = _target = amount;
                _time = countTime;
                _text.text = Conversion.AddCommas(amount);
            }
            else if (amount != _target)
            {
                _from = _current;
                _target = amount;
                _time = 0f;
            }
        }

        private void Update()
        {
            if (_text == null || _time >= countTime)
            {
                return;
            }

            _time += Time.deltaTime;
            _current = _from + (long)((_target - _from) * Mathf.Clamp01(_time / countTime));
            _text.text = Conversion.AddCommas(_current);
        }
    }
}
