/*
 * Gives the winner ticket object three parameterless entry points that forward to the scene's
 * BigTalnetroVortex and StripPanel, both looked up once in Awake.
 */
using UnityEngine;

namespace TALNETRO
{
    public class WinnerTicketStart : MonoBehaviour
    {
        private BigTalnetroVortex _bigTalnetroVortex;
        private StripPanel _stripPanel;

        void Awake()
        {
            _bigTalnetroVortex = FindObjectOfType<BigTalnetroVortex>();
            _stripPanel = FindObjectOfType<StripPanel>();
        }

        /// <summary>
        /// Does nothing when no StripPanel exists in the scene.
        /// </summary>
        public void HideMessage()
        {
            if (_stripPanel != null)
            {
                _stripPanel.HideDrawMessage();
            }
        }

        public void UpdateImage()
        {
            _bigTalnetroVortex.UpdateWinner();
        }

        public void Ready()
        {
            _bigTalnetroVortex.ReadyForPrize();
        }
    }
}
