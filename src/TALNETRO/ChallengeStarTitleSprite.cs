/*
 * The challenge stars on a game title: one star sprite lit per challenge the player has completed
 * for that game.
 */
using UnityEngine;

namespace TALNETRO
{
    public class ChallengeStarTitleSprite : MonoBehaviour
    {
        public SpriteRenderer[] stars;
        public Sprite starOn;
        public Sprite starOff;

        public void ShowChallenge(GameId gameId)
        {
            int times = ExclusiveConstants.SINGLE_GAME_PLATFORM ? PlatformPanelManager.Instance.GetChallengeTimes(gameId) : SceneManager.Instance.GetChallengeTimes(gameId);

            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].sprite = i < times ? starOn : starOff;
            }
        }
    }
}
