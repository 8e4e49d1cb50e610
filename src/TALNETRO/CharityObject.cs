/*
 * One charity in the charity pick panel: its name, logo and tickets, a mark when it is the
 * player's charity, and a button that makes it the player's charity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class CharityObject : ImageLoader
    {
        public Button button;
        public Text ticketText;
        public GameObject pickedMark;

        private string _name;
        private string _charityId;
        private CharityPick _charityPick;

        public void SetupInfo(string name, string url, long tickets, string charityId, bool updatePickOnly)
        {
            _name = name;
            _charityId = charityId;
            pickedMark.SetActive(charityId == PlayerProfile.CharityID);

            if (!updatePickOnly)
            {
                CheckingName(name);
                ticketText.text = Conversion.AddCommas(tickets);
                CheckingLoadImage(url);
            }
        }

        public void AddListeners(CharityPick charityPick)
        {
            _charityPick = charityPick;
            button.onClick.AddListener(ClickCharity);
        }

        public void RemoveAllListeners()
        {
            button.onClick.RemoveAllListeners();
        }

        private void ClickCharity()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            // The pick panel's buttons stay off until the server has answered.
            _charityPick.RemoveListeners();
            NetworkCommunication.Instance.UpdateCharity(_name, _charityId);
        }
    }
}
