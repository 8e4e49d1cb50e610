/*
 * Fills the reward info panel from the server result in Constants.DAILY_INFO when the scene
 * starts, and does nothing without a result. dailyBonusControl sets its animator's Open flag to
 * show and hide the panel.
 */
using LanlaTix;
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
    public class DailyBonusInfo : MonoBehaviour
    {
        public Animator animator;
        [Space]
        public Sprite ticket;
        public Sprite boosterSuper;
        public Sprite boosterMega;
        public Sprite boosterEpic;
        public SpriteRenderer[] bonusImages;
        public TextMesh bonusText;
        public TextMesh multiplyText;
        public TextMesh prizeText;

        private void Start()
        {
            if (Constants.DAILY_INFO.HasValue)
            {
                var dailyInfo = Constants.DAILY_INFO.GetValueOrDefault();

                if (dailyInfo.type == DailyInfo.TYPE.TICKET)
                {
                    // The ticket total is amount times multiplier; for example, amount 100 and
                    // multiplier 3 show 100, 3x and 300.
                    var prizes = dailyInfo.amount * dailyInfo.multiplier;

                    for (int i = 0; i < bonusImages.Length; i++)
                    {
                        bonusImages[i].sprite = ticket;
                    }
                    bonusText.text = Conversion.AddCommas(dailyInfo.amount);
                    multiplyText.text = dailyInfo.multiplier.ToString() + "x";
                    prizeText.text = Conversion.AddCommas(prizes);
                }
                else
                {
                    // Boosters show a 5 minute base, so the total is 5 * multiplier minutes;
                    // multiplier 3 shows 15 mins. The singular form appears only when the total is
                    // 1.
                    var prizes = 5 * dailyInfo.multiplier;

                    for (int i = 0; i < bonusImages.Length; i++)
                    {
                        // Amounts other than 2, 3 or 4 leave the sprites as they were set in the
                        // scene.
                        switch (dailyInfo.amount)
                        {
                            case 2:
                                bonusImages[i].sprite = boosterSuper;
                                break;
                            case 3:
                                bonusImages[i].sprite = boosterMega;
                                break;
                            case 4:
                                bonusImages[i].sprite = boosterEpic;
                                break;
                        }
                    }
                    bonusText.text = "5 mins";
                    multiplyText.text = dailyInfo.multiplier.ToString() + "x";
                    var unit = prizes == 1 ? " min" : " mins";
                    prizeText.text = prizes.ToString() + unit;
                }
            }
        }
    }
}
