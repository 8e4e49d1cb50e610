// The animator controller of an end-of-game notice (challenge, level up), as its prefab holds it: the Closing clip goes on
// to the Closed state when it ends.
using UnityEngine;

namespace Start
{
    internal class EndGamePopupClips : MonoBehaviour
    {
        private void Update()
        {
            Animator animator = GetComponent<Animator>();
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            if (state.IsName("Closing") && state.normalizedTime >= 1f)
            {
                animator.Play("Closed");
            }
        }
    }
}
