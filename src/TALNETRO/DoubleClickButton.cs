/*
 * A button that reports double taps: two taps within kDoubleClickTime raise onDoubleClick. After
 * one fires it is held (isTrigger) until the owner sets isTrigger false or calls Init again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    [RequireComponent(typeof(Button))]
    public class DoubleClickButton : MonoBehaviour
    {
        private const float kDoubleClickTime = 0.5f;

        public delegate void OnDoubleClick();
        public event OnDoubleClick onDoubleClick;

        private bool _isTrigger;
        private float _lastClickTime = -1f;

        public bool isTrigger
        {
            set { _isTrigger = value; }
        }

        public void Init()
        {
            _isTrigger = false;
            _lastClickTime = -1f;

            Button button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Click);
        }

        private void Click()
        {
            if (_isTrigger)
            {
                return;
            }

            if (_lastClickTime >= 0f && Time.time - _lastClickTime <= kDoubleClickTime)
            {
                _lastClickTime = -1f;
                _isTrigger = true;

                if (onDoubleClick != null)
                {
                    onDoubleClick();
                }
            }
            else
            {
                _lastClickTime = Time.time;
            }
        }
    }
}
