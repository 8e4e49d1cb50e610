// The animator controller of the Gameover panel's score board, as its prefab holds it: the board's "Step" plays the state
// Open<Step>, and the first two clips end with their animation events (the tickets fly to the strip, then the level bar fills).
using System.Collections;
using UnityEngine;

namespace Start
{
    internal class ScoreBoardClips : MonoBehaviour
    {
        private static readonly string[] _events = { "WaitForNextStep", "UpdateLevelSlider" };
        private int _step;

        private void Update()
        {
            Animator animator = GetComponent<Animator>();
            if (animator.GetInteger("Step") != _step && (_step = animator.GetInteger("Step")) > 0)
            {
                animator.Play("Open" + _step);
                if (_step <= _events.Length)
                {
                    StartCoroutine(ClipEnd(_events[_step - 1]));
                }
            }
        }

        private IEnumerator ClipEnd(string animationEvent)
        {
            yield return new WaitForSeconds(1f);
            gameObject.SendMessage(animationEvent);
        }
    }
}
