/*
 * The contact list panel (PANEL.CONTACT_LIST). InviteButtons opens it after it has put the
 * device's contacts in ContactLists (TYPE, and DATA as a JSON list of PhoneContactList or
 * EmailContactList). One FriendList row is made per contact from itemPrefab; the send button texts
 * or emails the referral message to the picked contacts through NativeManager. Once the message
 * is sent, the picked contacts are sent to the server as pending referrals.
 */
using System.Collections.Generic;
using LanlaTix;
using Newtonsoft.Json;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    /// <summary>
    /// Panel that lists the device's contacts as selectable rows and sends the invite to the picked
    /// ones. The rows are rebuilt on every enable from whatever ContactLists holds at that moment.
    /// The picked rows are read only when the send button is tapped.
    /// </summary>
    public class ContactList : Panel
    {
        public Button backButton;
        public Button sendButton;
        public RectTransform content;
        public GameObject itemPrefab;

        /// <summary>
        /// Rows made by AddItem. LoadContacts destroys and clears them first, so opening the panel
        /// again does not stack a second copy of the rows.
        /// </summary>
        private List<FriendList> _items = new List<FriendList>();
        /// <summary>
        /// Referral entries of the last send, joined with "|". Empty means there is nothing waiting
        /// to be reported to the server.
        /// </summary>
        private string _pendingReferrals = string.Empty;

        private void OnEnable()
        {
            OnEnabled();

            // SMS and email results share one handler. Both are removed in OnDisable, so a closed
            // panel never reports referrals.
            NativeManager.smsFinishedEvent += OnMessageFinished;
            NativeManager.emailFinishedEvent += OnMessageFinished;

            // Loading on each enable picks up any new ContactLists.DATA written before the panel
            // was opened.
            LoadContacts();
        }

        private void OnDisable()
        {
            NativeManager.smsFinishedEvent -= OnMessageFinished;
            NativeManager.emailFinishedEvent -= OnMessageFinished;

            OnDisabled();
        }

        public override void Init()
        {
            base.Init();
            _panelType = PANEL.CONTACT_LIST;
            _isShowStripPanel = true;
            _isFadeInPanel = true;
            _isSlideInPanel = true;
            InitiliazeTransition();
        }

        public override void AddListeners()
        {
            base.AddListeners();
            backButton.onClick.AddListener(ClickBack);
            sendButton.onClick.AddListener(ClickSend);
        }

        public override void RemoveListeners()
        {
            backButton.onClick.RemoveAllListeners();
            sendButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Each row keeps the contact's numbers or addresses as its Id and the contact's referral
        /// entry (name|last name$&amp;$data$&amp;$data) as its Email.
        /// </summary>
        private void LoadContacts()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Destroy(_items[i].gameObject);
            }
            _items.Clear();

            // Any TYPE other than SMS is read as email contacts.
            if (ContactLists.TYPE == CONTACT_TYPE.SMS)
            {
                PhoneContactList[] contacts = JsonConvert.DeserializeObject<PhoneContactList[]>(ContactLists.DATA);
                for (int i = 0; i < contacts.Length; i++)
                {
                    // A contact's numbers become one comma-joined string. For example, phones
                    // {"111","222"} give the row Id "111,222".
                    AddItem(contacts[i].name, string.Join(",", contacts[i].phones), contacts[i].nameAndLastAndData);
                }
            }
            else
            {
                EmailContactList[] contacts = JsonConvert.DeserializeObject<EmailContactList[]>(ContactLists.DATA);
                for (int i = 0; i < contacts.Length; i++)
                {
                    AddItem(contacts[i].name, string.Join(",", contacts[i].emails), contacts[i].nameAndLastAndData);
                }
            }
        }

        private void AddItem(string name, string recipients, string referral)
        {
            // FacebookFriend only carries the data into the row. Its id holds the recipients and
            // its email holds the referral entry, which the row hands back as Id and Email.
            FacebookFriend contact = new FacebookFriend();
            contact.name = name;
            contact.id = recipients;
            contact.email = referral;

            // The prefab must carry a FriendList component, or GetComponent returns null and
            // SetupInfo fails.
            FriendList item = Instantiate(itemPrefab, content).GetComponent<FriendList>();
            item.SetupInfo(contact);
            _items.Add(item);
        }

        private void ClickSend()
        {
            List<string> recipients = new List<string>();
            List<string> referrals = new List<string>();
            // Recipients and referrals are filled in the same order, so entry i of each list
            // belongs to the same contact.
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].IsSelected)
                {
                    recipients.Add(_items[i].Id);
                    referrals.Add(_items[i].Email);
                }
            }

            // With nothing picked there is no sound and no message, and _pendingReferrals keeps
            // its earlier value.
            if (recipients.Count == 0)
            {
                return;
            }

            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            // For example, two picked contacts with entries A and B give "A|B".
            _pendingReferrals = string.Join("|", referrals.ToArray());

            string message = Constants.REFERRAL_MSG(Constants.INVITE_TICKET_AMOUNT, Pots.Instance.CurrentPot.EndSize, true, false);
            if (ContactLists.TYPE == CONTACT_TYPE.SMS)
            {
                // Each Id is already comma-joined, so rows "111,222" and "333" send to
                // "111,222,333", every number of every picked contact.
                NativeManager.Instance.SendSMSMessage(message, string.Join(",", recipients.ToArray()));
            }
            else
            {
                NativeManager.Instance.SendEmailMessage(message, LanguageManager.Instance.GetTextValue(DialogData.kHeaderInviteBonus), string.Join(",", recipients.ToArray()), true);
            }
        }

        private void OnMessageFinished(string result)
        {
            // Only the exact result "Sent" reports. Any other result leaves the entries pending
            // until a later "Sent" arrives or a new send replaces them. Clearing afterwards keeps
            // a repeated "Sent" from reporting the same entries twice.
            if (result == "Sent" && _pendingReferrals != string.Empty)
            {
                NetworkCommunication.Instance.AddPendingReferral(_pendingReferrals);
                _pendingReferrals = string.Empty;
            }
        }

        private void ClickBack()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            PanelManager.Instance.OpenPanel(PANEL.INVITE_BUTTONS);
        }
    }
}
