/*
 * Asks the server about a bonus credit for one event, sending only the token, event name,
 * special-event value and product name, with no signing key. Reply code 0 forwards the response
 * text. Code 8 shows the already-used message and fails once the dialog closes. Every other code
 * or status fails straight away, and only the no-internet path flags a connectivity failure.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class CheckBonusCredit : NetworkRequest
    {
        private string _eventId;
        private string _md5Salt;

        public CheckBonusCredit(REST restType, string url, string eventId, string gameId, bool needToken = true) : base(restType, url, needToken)
        {
            _eventId = eventId;
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
            // The special-event value is resolved from the event ID when the request is built, not
            // when it is constructed.
            int specialEvent = NetworkCommunication.Instance.GetSpecialEvent(_eventId);
            AddField("special", specialEvent.ToString());
            AddField("eventName", _eventId);
            AddField("productName", "talnetro-games-36");
        }

        /// <summary>
        /// Unlike the credit requests, codes 7 and 9 get no dialog here; they fall into the default
        /// branch and fail at once, and the offline credit queue is left alone.
        /// </summary>
        protected override void ResponseStatus200()
        {
            PlatformDebugConsole.Print(" CheckBonusCredit _responseCode " + _responseCode);
            switch (_responseCode)
            {
                case 0:// no error code
                    {
                        if (OnCallSucceed != null)
                        {
                            OnCallSucceed(_restType, _responseData);
                        }
                    }
                    break;
                case 8: // already done this credit
                    {
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("bonus_already_used"), null, null, (type) =>
                        {
                            if (OnCallFailed != null)
                            {
                                OnCallFailed(_restType, false);
                            }
                        }, null);
                    }
                    break;
                default:
                    {
                        if (OnCallFailed != null)
                        {
                            OnCallFailed(_restType, false);
                        }
                    }
                    break;
            }
        }

        protected override void ResponseStatus412()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);

            }
        }

        protected override void ResponseStatusFailed()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, true);
            }
        }
    }
}
