/*
 * Made by DailyScene for the daily bonus scene. When the daily bonus machine is done
 * (dailyBonusControl.onLeaveScene), it takes the player back to the lobby.
 */
using UnityEngine;

namespace TALNETRO
{
    public class DailyPanel : MonoBehaviour
    {
        private void OnEnable()
        {
            dailyBonusControl.onLeaveScene += LeaveScene;
        }

        private void OnDisable()
        {
            dailyBonusControl.onLeaveScene -= LeaveScene;
        }

        private void LeaveScene()
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
            }
            else
            {
                SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
            }
        }
    }
}
