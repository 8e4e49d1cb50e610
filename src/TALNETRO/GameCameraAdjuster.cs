/*
 * Added to a loaded game level: widens the level's cameras on screens narrower than the reference
 * aspect ratio, so the game keeps its full width.
 */
using UnityEngine;

namespace TALNETRO
{
    public class GameCameraAdjuster : MonoBehaviour
    {
        private void Start()
        {
            float factor = ResolutionManager.Instance.RatioFactor();
            if (factor <= 1f)
            {
                return;
            }

            Camera[] cameras = GetComponentsInChildren<Camera>(true);
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i].orthographic)
                {
                    cameras[i].orthographicSize *= factor;
                }
                else
                {
                    cameras[i].fieldOfView = 2f * Mathf.Atan(Mathf.Tan(cameras[i].fieldOfView * 0.5f * Mathf.Deg2Rad) * factor) * Mathf.Rad2Deg;
                }
            }
        }
    }
}
