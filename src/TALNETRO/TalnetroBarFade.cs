/*
 * Shows the localized draw bar: Start sets the winner key, FadeOut hides it, and UpdateCharityText
 * fades it back in with the charity key.
 */
using UnityEngine;

namespace TALNETRO
{
	public class TalnetroBarFade : MonoBehaviour 
	{
		public LocalizedTextMesh line1;
		public Animator animator;

        void Start()
        {
            line1.UpdateKey("TALNETRO.Draw.Bar.Talnetro");
        }

        public void FadeOut()
        {
			animator.Play("barFadeOut");
        }

        public void UpdateCharityText()
        {
            animator.Play("barFadeInCharity");
            line1.UpdateKey("TALNETRO.Draw.Bar.Charity");
        }
	}
}
