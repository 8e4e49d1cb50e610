/*
 * Builds a list of referral rows from a JSON string for one invite status and sizes its content
 * RectTransform to fit them, turning vertical scrolling on only when the list is taller than a
 * fixed limit. LoadItem first clears earlier rows, deserializes either earned or invite entries,
 * instantiates one prefab per entry starting from the last JSON entry, then updates the ticket and
 * dollar totals before RefreshLayout.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using LanlaTix;
using System.Collections.Generic;

namespace TALNETRO
{
    [RequireComponent(typeof(VerticalLayoutGroup))]
    public class InviteStatusContent : MonoBehaviour
    {
        public float itemHeight = 215;
        public ScrollRect scrollRect;
        public GameObject referralItemPrefab;
        public Text ticketAmount;
        public Text dollarAmount;
        public RectTransform myRectTransform;
        public VerticalLayoutGroup layout;

        /// <summary>
        /// Rows created by the last LoadItem; drives both the dollar total and the layout height.
        /// </summary>
        private int _children;
        private INVITE_STATUS _type;
        private string _data;
        private List<ReferralItem> _referral;
        /// <summary>
        /// Content height above which vertical scrolling is enabled.
        /// </summary>
        private const float MAX_HEIGHT = 665;


        #region Unity
        // Use this for initialization
        private void Awake()
        {
            _children = 0;
        }
        #endregion

        /// <summary>
        /// Each existing row has Cleanup called and is destroyed before a fresh empty list replaces
        /// the old one.
        /// </summary>
        private void ClearObject()
        {
            if (_referral != null)
            {
                while (_referral.Count > 0)
                {
                    _referral[0].Cleanup();
                    Destroy(_referral[0].gameObject);
                    _referral.RemoveAt(0);
                }
                _referral.Clear();
            }
            _referral = new List<ReferralItem>();
            _children = 0;
        }

        /// <summary>
        /// Any type other than EARNED is read as a list of InviteData.
        /// </summary>
        public void LoadItem(INVITE_STATUS type, string data)
        {
            ClearObject();

            _type = type;
            _data = data;

            if (_type == INVITE_STATUS.EARNED)
            {
                List<EarnedList> earned = JsonConvert.DeserializeObject<List<EarnedList>>(_data);
                // Reversed so the last entry in the JSON becomes the first row.
                earned.Reverse();
                for (int i = 0; i < earned.Count; i ++)
                {
                    _children++;
                    CreateObjectEarned(earned[i]);
                }
                earned.Clear();
            }
            else
            {
                List<InviteData> invites = JsonConvert.DeserializeObject<List<InviteData>>(_data);
                invites.Reverse();
                long totalTicket = 0;
                for (int i = 0; i < invites.Count; i ++)
                {
                    totalTicket += invites[i].amount;
                    _children++;
                    CreateObject(invites[i]);
                }
                invites.Clear();

                if (ticketAmount.IsActive())
                {

                    // Totals are truncated, not rounded: 1,234,567 shows "1.23M", 12,345,678 shows
                    // "12.3M", 123,456,789 shows "123M", and anything under a million goes through
                    // AddCommas.
                    if (totalTicket >= 1000000 && totalTicket < 10000000)
                    {
                        ticketAmount.text = totalTicket.ToString().Substring(0,1) + "." + totalTicket.ToString().Substring(1, 2) + "M";
                    }
                    else if (totalTicket >= 10000000 && totalTicket < 100000000)
                    {
                        ticketAmount.text = totalTicket.ToString().Substring(0, 2) + "." + totalTicket.ToString().Substring(2, 1) + "M";
                    }
                    else if (totalTicket >= 100000000)
                    {
                        ticketAmount.text = totalTicket.ToString().Substring(0, 3) + "M";
                    }
                    else
                    {
                        ticketAmount.text = Conversion.AddCommas(totalTicket);
                    }
                }
            }
			
			if (dollarAmount != null)
			{
				// Dollar total is the row count times CashConstantAmount, with two decimals: 4
				// rows at 0.25 give "$1.00". This applies to both list types.
				float numDollarAmount = _children * Constants.CASH_DATA.CashConstantAmount;
                dollarAmount.text = "$" + string.Format("{0:0.00}", numDollarAmount);
			}

            RefreshLayout();
        }

        private void CreateObjectEarned(EarnedList inviteData)
        {
            GameObject obj = Instantiate(referralItemPrefab);
            // Rows go under the content with a reset local transform, so the prefab's own
            // position, rotation or scale never offsets them.
            obj.transform.SetParent(myRectTransform.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            ReferralItem item = obj.GetComponent<ReferralItem>();
            item.SetupInfo(inviteData);
            _referral.Add(item);
        }

        private void CreateObject(InviteData inviteData)
        {
            GameObject obj = Instantiate(referralItemPrefab);
            obj.transform.SetParent(myRectTransform.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            ReferralItem item = obj.GetComponent<ReferralItem>();
            item.SetupInfo(_type, inviteData);
            _referral.Add(item);
        }

        private void RefreshLayout()
        {
            // 4 rows at 215 with spacing 10 give 860 + 30 = 890, above 665, so scrolling turns on.
            float height = itemHeight * _children + layout.spacing * (_children - 1);
            if(height > MAX_HEIGHT)
            {
                scrollRect.vertical = true;
            }
            else
            {
                scrollRect.vertical = false;
            }
            // Returns the content to its anchored origin so a newly loaded list starts at the same
            // place.
            myRectTransform.anchoredPosition = Vector2.zero;
            myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);            
        }
    }
}
