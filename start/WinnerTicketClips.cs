// The animator controller of the draw's big winner ticket, as its prefab holds it: the reveal plays while the strip's
// tickets drain (seven seconds), its events end the strip's draw message and ready the next prize, and it rests in
// FinishedWinner; the charity clip turns the ticket to the charity and rests in Finished; the end clip's event closes the draw.
using UnityEngine;

namespace Start
{
    internal class WinnerTicketClips : MonoBehaviour
    {
        private const string Reveal = "Big_Talnetro_Ticket_Start";

        /// <summary>
        /// Each clip: its state, its length in seconds (the stand-in's states count one a second), the animation events at its
        /// end and the state it goes on to.
        /// </summary>
        private static readonly (string state, float length, string[] events, string next)[] _clips =
        {
            (Reveal, 7f, new[] { "HideMessage", "Ready" }, "FinishedWinner"),
            ("Big_Talnetro_Ticket_Charity", 1f, new[] { "UpdateImage" }, "Finished"),
            ("Big_Talnetro_Ticket_End", 1f, new[] { "SwitchScene" }, "Ended")
        };

        private void Start()
        {
            GetComponent<Animator>().Play(Reveal);
        }

        private void Update()
        {
            Animator animator = GetComponent<Animator>();
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            foreach ((string name, float length, string[] events, string next) in _clips)
            {
                if (state.IsName(name) && state.normalizedTime >= length)
                {
                    animator.Play(next);
                    foreach (string animationEvent in events)
                    {
                        gameObject.SendMessage(animationEvent);
                    }
                    return;
                }
            }
        }
    }
}
