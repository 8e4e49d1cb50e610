/*
 * The in-game tutorial overlay, made from the TALNETRO/UI/FingerTutorial prefab. It holds one hint
 * per tutorial step (steps). FadeIn shows one step's hint, optionally placed at a viewport point;
 * the next tap fades it out again.
 */
using UnityEngine;

namespace TALNETRO
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FingerTutorial : MonoBehaviour
    {
        public GameObject[] steps;
        public float fadeTime = 0.5f;

        private CanvasGroup _canvasGroup;
        private float _targetAlpha;
        private bool _isReady;

        public int MaxStep
        {
            get { return steps.Length; }
        }

        /// <summary>
        /// True once the overlay is set up and can show hints.
        /// </summary>
        public bool IsReady
        {
            get { return _isReady; }
        }

        private void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            _isReady = true;
        }

        public void FadeIn(int step)
        {
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i].SetActive(i == step);
            }
            _targetAlpha = 1f;
        }

        /// <summary>
        /// Shows the step's hint at a viewport point (0..1 on both axes) of the overlay.
        /// </summary>
        public void FadeInWithLocation(Vector3 viewPort, int step)
        {
            Rect rect = GetComponent<RectTransform>().rect;
            if (step < steps.Length)
            {
                steps[step].transform.localPosition = new Vector3((viewPort.x - 0.5f) * rect.width, (viewPort.y - 0.5f) * rect.height, 0f);
            }
            FadeIn(step);
        }

        private void Update()
        {
            if (_targetAlpha > 0f && _canvasGroup.alpha >= 1f && Input.GetMouseButtonDown(0))
            {
                _targetAlpha = 0f;
            }
            _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, _targetAlpha, Time.deltaTime / fadeTime);
        }
    }
}
