/*
 * A character's bonus bar on its player button: the fill shows the bonus multiplier against
 * maxValue, and the bar greys out while the character is locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class CharacterBar : MonoBehaviour
    {
        public Image fill;
        public Text valueText;
        public float maxValue = 3f;
        public Color lockedColor = Color.gray;

        public bool IsAvailiable
        {
            set { fill.color = value ? Color.white : lockedColor; }
        }

        public void Initialize(float value)
        {
            fill.fillAmount = value / maxValue;
            valueText.text = "x" + value;
        }
    }
}
