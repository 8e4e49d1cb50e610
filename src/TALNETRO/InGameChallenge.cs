/*
 * The challenge bar shown before a game (TALNETRO/UI/ChallengeBar prefab): the score to reach and
 * the tickets it earns. It starts hidden; Show opens it while the game waits, and a tap closes it
 * and lets the game go on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class InGameChallenge : MonoBehaviour
    {
        public Text scoreText;
        public Text ticketText;

        private void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                scoreText.text = Conversion.AddCommas(PlatformPanelManager.Instance.GetChallengeNum());
                ticketText.text = Conversion.AddCommas(PlatformPanelManager.Instance.GetChallengeTickets());
            }
            else
            {
                scoreText.text = Conversion.AddCommas(SceneManager.Instance.GetChallengeNum());
                ticketText.text = Conversion.AddCommas(SceneManager.Instance.GetChallengeTickets());
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                gameObject.SetActive(false);

                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    PlatformPanelManager.Instance.ResetInGameChallenge();
                }
                else
                {
                    SceneManager.Instance.ResetInGameChallenge();
                }
            }
        }
    }
}
