/*
 * The foreground that covers the UI while an in-house video ad plays.
 */
using UnityEngine;

namespace TALNETRO
{
    public class TalnetroAdForeground : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
