/*
 * On the root of the mini-game (GameUIScene): blurs and unblurs the game behind the lobby panels
 * through the blur effects on its cameras.
 */
using UnityEngine;

namespace TALNETRO
{
    public class GameParentController : MonoBehaviour
    {
        public void Blur(float time)
        {
            BlurOptimizedCamera[] cameras = GetComponentsInChildren<BlurOptimizedCamera>(true);
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].Blur(time);
            }
        }

        public void UnBlur(float time)
        {
            BlurOptimizedCamera[] cameras = GetComponentsInChildren<BlurOptimizedCamera>(true);
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].UnBlur(time);
            }
        }
    }
}
