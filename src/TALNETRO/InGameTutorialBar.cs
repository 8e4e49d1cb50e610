/*
 * The tutorial bar shown before a first game (TALNETRO/UI/TutorialBar prefab). It starts hidden;
 * Show opens it while the game waits, and a tap closes it and lets the tutorial go on.
 */
using UnityEngine;

namespace TALNETRO
{
    public class InGameTutorialBar : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                gameObject.SetActive(false);

                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    PlatformPanelManager.Instance.ResetInGameTutBar();
                }
                else
                {
                    SceneManager.Instance.ResetInGameTutBar();
                }
            }
        }
    }
}
