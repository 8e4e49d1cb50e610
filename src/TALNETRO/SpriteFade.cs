/*
 * Fades a group of sprites (the game icons behind the lobby) in and out. A faded-out group
 * deactivates itself. UpdateChallenge refreshes the challenge stars shown on the icons.
 */
using UnityEngine;

namespace TALNETRO
{
    public class SpriteFade : MonoBehaviour
    {
        public float fadeTime = 0.5f;

        private SpriteRenderer[] _sprites;
        /// <summary>
        /// Alpha and its target both start at 0, so unless FadeIn is called first, the first Update
        /// deactivates the group.
        /// </summary>
        private float _alpha;
        private float _targetAlpha;

        public void FadeIn()
        {
            gameObject.SetActive(true);
            _targetAlpha = 1f;
        }

        public void FadeOut()
        {
            _targetAlpha = 0f;
        }

        public void UpdateChallenge()
        {
            // On a single-game platform the platform's game is used; otherwise the scene's game is
            // used.
            GameInfo gameInfo = ExclusiveConstants.SINGLE_GAME_PLATFORM ? PlatformPanelManager.Instance.gameInfo : SceneManager.Instance.gameInfo;
            ChallengeStarTitleSprite[] stars = GetComponentsInChildren<ChallengeStarTitleSprite>(true);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].ShowChallenge(gameInfo.Id);
            }
        }

        private void Update()
        {
            if (_sprites == null)
            {
                // Collected on the first Update, including inactive children; sprites added after
                // that are not faded.
                _sprites = GetComponentsInChildren<SpriteRenderer>(true);
            }

            // Alpha moves linearly by 1/fadeTime per second, so a full fade takes fadeTime
            // seconds; with 0.5, it moves 2 per second.
            _alpha = Mathf.MoveTowards(_alpha, _targetAlpha, Time.deltaTime / fadeTime);
            for (int i = 0; i < _sprites.Length; i++)
            {
                Color color = _sprites[i].color;
                color.a = _alpha;
                _sprites[i].color = color;
            }

            // Deactivating stops Update, so alpha stays at 0 until FadeIn reactivates the object.
            if (_alpha <= 0f && _targetAlpha <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
