/*
 * The fade in front of the mini-game (GameForegroundFade). FadeIn moves its alpha to a target,
 * at once or over fadeTime; IsHidden tells when it has faded out completely.
 */
using UnityEngine;

namespace TALNETRO
{
    [RequireComponent(typeof(CanvasGroup))]
    public class GameFadeAnimation : MonoBehaviour
    {
        public float fadeTime = 0.5f;

        private CanvasGroup _canvasGroup;
        private float _targetAlpha;

        private CanvasGroup Group
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        public void FadeIn(float alpha, bool instant)
        {
            _targetAlpha = alpha;
            if (instant)
            {
                Group.alpha = alpha;
            }
        }

        public bool IsHidden()
        {
            return Group.alpha <= 0f;
        }

        private void Update()
        {
            Group.alpha = Mathf.MoveTowards(Group.alpha, _targetAlpha, Time.deltaTime / fadeTime);
        }
    }
}
