/*
 * Builds a credit request signed with the current UTC time in milliseconds, then turns the
 * server's reply into success, a dialog followed by failure, or a cache reset. Initialize reads
 * the access token, user ID, current pot and special-event value when the request is built. It
 * packs them into form fields, including an MD5 key over the timestamp and request values. The
 * popup cases call OnCallFailed only from the dialog's close callback, so callers learn of those
 * failures only after the user dismisses the dialog.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class AddAppBonusCredit : NetworkRequest
    {
        /// <summary>
        /// Event identifier; it is sent as eventName, hashed into the key and used to look up the
        /// special-event value.
        /// </summary>
        private string _eventId;
        /// <summary>
        /// Salt mixed into the MD5 key; it is never sent as a field of its own.
        /// </summary>
        private string _md5Salt;
        private string _num;
        private string _gameId;
        private string _code;
        private string _slots;

        public AddAppBonusCredit(REST restType, string url, string eventId, string md5Salt, string num, string gameId, string code = "", bool needToken = true) : base(restType, url, needToken)
        {
            _eventId = eventId;
            _md5Salt = md5Salt;
            _num = num;
            _gameId = gameId;
            _code = code;
            _slots = string.Empty;
        }

        protected override void Initialize()
        {
            // A missing token is only recorded here; the request still goes ahead with an empty
            // token field.
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
            string key = string.Empty;
            string timeStampInMilliseconds = string.Empty;
            long time = Utilities.GetUTCTimeStampMilliseconds();
            // The timestamp is turned into text once, so the value hashed into the key and the
            // value sent as the timestamp field are identical.
            timeStampInMilliseconds = string.Empty + time;
            // With no pot, a literal underscore takes the pot ID's place; e.g. timestamp T, event
            // e1, salt s, user 42 and num 3 hash T + "e1s42_3", while pot p9 would give T +
            // "e1s42p93".
            if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
            {
                key = MD5Core.GetHashString(timeStampInMilliseconds + _eventId + _md5Salt + NetworkID.UserID + "_" + _num).ToLower();
            }
            else
            {
                key = MD5Core.GetHashString(timeStampInMilliseconds + _eventId + _md5Salt + NetworkID.UserID + Pots.Instance.CurrentPot.PotId + _num).ToLower();
            }
            int specialEvent = NetworkCommunication.Instance.GetSpecialEvent(_eventId);
            AddField("num", _num);
            AddField("special", specialEvent.ToString());
            AddField("manual", "0");
            AddField("eventName", _eventId);
            AddField("productName", "talnetro-games-36");
            AddField("gameName", _gameId);
            AddField("deviceName", Constants.OS);
            // The same empty-pot test picks potName, so a pot-less request pairs the fixed
            // placeholder name with the underscore form of the key.
            if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
            {
                AddField("potName", "void-pot");
            }
            else
            {
                AddField("potName", Pots.Instance.CurrentPot.PotId);
            }
            AddField("key", key);
            AddField("method", "3"); // 1 now, 2 streaks, 3 timestamp
            // Null and empty codes are treated alike, and the code field is then left out
            // entirely.
            if (_code != null && _code != string.Empty)
            {
                AddField("code", _code);
            }
            if (_slots != null && _slots != string.Empty)
            {
                AddField("slots", _slots);
            }
            AddField("timestamp", timeStampInMilliseconds);
        }

        /// <summary>
        /// Reply code 0 passes the raw response text to OnCallSucceed; codes 7, 8 and 9 each show
        /// their own message and fail only from the dialog callback.
        /// </summary>
        protected override void ResponseStatus200()
        {
            Debug.Log(" AddAppBonusCredit _responseCode " + _responseCode);
            switch (_responseCode)
            {
                case 0:// Success
                    {
                        if (OnCallSucceed != null)
                        {
                            OnCallSucceed(_restType, _responseData);
                        }
                    }
                    break;
                case 7: // bonusCode isn't valid
                    {
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("bonus_invalid_code"), null, null, (type) =>
                        {
                            if (OnCallFailed != null)
                            {
                                OnCallFailed(_restType, false);
                            }
                        }, null);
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
                case 9: // expired
                    {
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("bonus_expired"), null, null, (type) =>
                        {
                            if (OnCallFailed != null)
                            {
                                OnCallFailed(_restType, false);
                            }
                        }, null);
                    }
                    break;
                // Any other code clears the queued offline credits and saves the cache before
                // reporting failure, so the saved cache no longer holds them.
                default:
                    {
                        OfflineCache.Instance.Data.QueueCredits = null;
                        OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");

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

        /// <summary>
        /// In this class only this path passes true as the second argument to OnCallFailed; the 412
        /// and failed paths pass false.
        /// </summary>
        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, true);
            }
        }
    }
}
