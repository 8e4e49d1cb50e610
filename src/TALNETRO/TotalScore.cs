/*
 * The total line of the Gameover score board: the score, the tickets it earned and, while a
 * booster is active, the booster mark.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class TotalScore : MonoBehaviour
    {
        public Text scoreText;
        public Text totalTicket;
        public GameObject booster;

        private long _allTickets;

        /// <summary>
        /// The tickets earned by the score.
        /// </summary>
        public long allTickets
        {
            get { return _allTickets; }
        }

        public void Init(long score, long tickets)
        {
            _allTickets = tickets;
            scoreText.text = Conversion.AddCommas(score);
            totalTicket.text = Conversion.AddCommas(tickets);

            Booster activeBooster = BoosterManager.Instance.ActiveBooster;
            booster.SetActive(activeBooster != null && activeBooster.Type != BoosterType.NONE);
        }

        public void HideBooster()
        {
            booster.SetActive(false);
        }
    }
}
