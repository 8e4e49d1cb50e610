/*
 * A group of lobby buttons that slides out of view when not in use (the de-emphasized UI). It
 * registers with DeemphasizedUIManager while enabled. When slid out, an activate button can be
 * shown; tapping it slides every registered group back in and restarts the manager's timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class DeemphasizedUI : MonoBehaviour
    {
        public Button activateButton;
        /// <summary>
        /// Offset from the shown position to the slid-out one.
        /// </summary>
        public Vector2 hiddenOffset = new Vector2(0f, -400f);

        private RectTransform _rect;
        private Vector2 _shownPos;
        private Vector2 _from;
        private Vector2 _to;
        private float _time;
        private float _duration;

        private void Awake()
        {
            _rect = GetComponent<RectTransform>();
            _shownPos = _rect.anchoredPosition;
            activateButton.onClick.AddListener(ClickActivate);
        }

        private void OnEnable()
        {
            DeemphasizedUIManager.Instance.AddCurrentUI(this);
        }

        private void OnDisable()
        {
            DeemphasizedUIManager.Instance.RemoveCurrentUI(this);
        }

        public void SlideIn(float time)
        {
            activateButton.gameObject.SetActive(false);
            Slide(_shownPos, time);
        }

        public void SlideOut(float time)
        {
            Slide(_shownPos + hiddenOffset, time);
        }

        public void ShowActivateButton()
        {
            activateButton.gameObject.SetActive(true);
        }

        private void ClickActivate()
        {
            DeemphasizedUIManager.Instance.StartOpenTime();
            DeemphasizedUIManager.Instance.CommandSlideIn();
        }

        private void Slide(Vector2 to, float time)
        {
            _from = _rect.anchoredPosition;
            _to = to;
            _duration = time;
            _time = 0f;
        }

        private void Update()
        {
            if (_time < _duration)
            {
                _time += Time.deltaTime;
                _rect.anchoredPosition = Vector2.Lerp(_from, _to, _time / _duration);
            }
        }
    }
}
