/*
 * Sends a credit for a finished play session and records each outcome in Unity Analytics and in
 * ScoreManager's failure-type field. The signing key is an MD5 over a generated timestamp, score,
 * play time, play ID, user and pot. The constructor fixes score, play time and play ID as text,
 * generating a play ID when none is given, so the values hashed into the key match the ones sent
 * as fields. Initialize sends either a combo payload alone or the full single-event field set with
 * method 4. Every response handler first logs an AddCreditSuccessRate event, then sets the failure
 * type and calls the callbacks.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class AddCreditWithTime : NetworkRequest
    {
        private string _addCreditEvents;
        private string _eventId;
        private string _md5Salt;
        private string _num;
        private string _gameId;
        private string _code;
        private string _slots;

        /// <summary>
        /// Session values are kept as text because they go straight into both the key string and
        /// the form fields.
        /// </summary>
        private string _gamePlayTime;
        private string _gameScore;
        private string _gamePlayID;
        private string _gameCharacterID;

        public AddCreditWithTime(REST restType, string url, string addCreditEvents, string eventId, string md5Salt, string num, string gameId, string code = "", string slots = "",
            bool needToken = true, long gamePlayTime = -1, long score = -1, string gamePlayID = "null", string characterID = "-1") : base(restType, url, needToken)
        {
            _addCreditEvents = addCreditEvents;
            _eventId = eventId;
            _md5Salt = md5Salt;
            _num = num;
            _gameId = gameId;
            _code = code;
            _slots = slots;

            // Defaults of -1 become the text "-1", which is hashed and sent like any real value.
            _gamePlayTime = gamePlayTime.ToString();
            _gameScore = score.ToString();
            // Both an empty ID and the literal text null trigger a generated ID, so the default
            // argument never reaches the server unchanged.
            if (string.IsNullOrEmpty(gamePlayID) || gamePlayID == "null")
            {
                gamePlayID = GamePlayTracker.Instance.GenerateRandomGamePlayID();
            }
            _gamePlayID = gamePlayID;
            _gameCharacterID = characterID;
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);

            // A combo payload skips the whole signed field set, including every session field.
            if (_addCreditEvents != null && _addCreditEvents != string.Empty)
            {
                AddField("combo", _addCreditEvents);
            }
            else
            {
                string key = string.Empty;
                // One timestamp is generated and reused for both the key and the timestamp field,
                // so the two carry the same value.
                string timeStamp = GamePlayTracker.Instance.GenerateCurrentTimeStamp();
                // Hash order is timestamp, event, score, play time, salt, play ID, user, pot or
                // underscore, then num; e.g. T, e1, 500, 60, s, g7, 42, no pot and num 1 give T +
                // "e150060sg742_1".
                if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
                {
                    key = MD5Core.GetHashString(timeStamp + _eventId + _gameScore + _gamePlayTime + _md5Salt + _gamePlayID + NetworkID.UserID + "_" + _num).ToLower();
                }
                else
                {
                    key = MD5Core.GetHashString(timeStamp + _eventId + _gameScore + _gamePlayTime + _md5Salt + _gamePlayID + NetworkID.UserID + Pots.Instance.CurrentPot.PotId + _num).ToLower();
                }
                int specialEvent = NetworkCommunication.Instance.GetSpecialEvent(_eventId);
                AddField("num", _num);
                AddField("special", specialEvent.ToString());
                AddField("manual", "0");
                AddField("eventName", _eventId);
                AddField("productName", "talnetro-games-36");
                AddField("gameName", _gameId);
				AddField("deviceName", Constants.OS);
                if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
                {
                    AddField("potName", "void-pot");
                }
                else
                {
                    AddField("potName", Pots.Instance.CurrentPot.PotId);
                }
                AddField("key", key);
                AddField("method", "4"); // 1 now, 2 streaks, 3 timestamp, 4 gameDuration
                if (_code != null && _code != string.Empty)
                {
                    AddField("code", _code);
                }
                if (_slots != null && _slots != string.Empty)
                {
                    AddField("slots", _slots);
                }
                //Method 4
                AddField("timestamp", timeStamp);
                AddField("score", _gameScore);
                AddField("gamePlayTime", _gamePlayTime);
                AddField("gamePlayId", _gamePlayID);
                AddField("characterId", _gameCharacterID);

                AddField("deviceId", SystemInfo.deviceUniqueIdentifier); //device unique key for each device
                AddField("appVersion", "1.0.9-3.2.3-1.0.9");
            }
        }

        /// <summary>
        /// The analytics Status joins the path with the reply code, so code 8 on this path is
        /// logged as "200-8".
        /// </summary>
        protected override void ResponseStatus200()
        {
			UnityEngine.Analytics.Analytics.CustomEvent("AddCreditSuccessRate", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "Status", "200-" + _responseCode }
			});

            switch (_responseCode)
            {
                case 0:// Success
                    {
#region BigTimeQATest
                        // Success clears the recorded failure type, so a reason from an earlier
                        // attempt is not left behind.
                        ScoreManager.Instance.AddCreditFailureType = System.String.Empty;
#endregion
                        if (OnCallSucceed != null)
                        {
                            OnCallSucceed(_restType, _responseData);
                        }
                    }
                    break;
                case 7: // bonusCode isn't valid
                    {
#region BigTimeQATest
                        // Each rejection code stores its label before the dialog opens, so the
                        // label is set even while the dialog is still showing.
                        ScoreManager.Instance.AddCreditFailureType = "bonusNotValid";
#endregion
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("bonus_invalid_code"), null, null, (type) =>
                        {
                            if(OnCallFailed != null)
                            {
                                OnCallFailed(_restType, false);
                            }
                        }, null);
                    }
                    break;
                case 8: // already done this credit
                    {
#region BigTimeQATest
                        ScoreManager.Instance.AddCreditFailureType = "bonusAlreadyUsed";
#endregion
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
#region BigTimeQATest
                        ScoreManager.Instance.AddCreditFailureType = "bonusExpired";
#endregion
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("bonus_expired"), null, null, (type) =>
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
#region BigTimeQATest
                        // Unlisted codes clear the failure type rather than labelling it, then
                        // drop the queued offline credits and save the cache.
                        ScoreManager.Instance.AddCreditFailureType = System.String.Empty;
#endregion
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
			UnityEngine.Analytics.Analytics.CustomEvent("AddCreditSuccessRate", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "Status", "412-" + _responseCode }
			});

            // Only reply code 1 gets a label under 412; any other 412 code leaves the previous
            // failure type in place.
            if (_responseCode == 1)
            {
#region BigTimeQATest
                ScoreManager.Instance.AddCreditFailureType = "invalidQueue";
#endregion
            }

            if(OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        protected override void ResponseStatusFailed()
        {
			UnityEngine.Analytics.Analytics.CustomEvent("AddCreditSuccessRate", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "Status", "Failed" }
			});

#region BigTimeQATest
            // Transport failures get their own label and are reported with the connectivity flag
            // set to false.
            ScoreManager.Instance.AddCreditFailureType = "failedStatus";
#endregion

            if(OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        protected override void ResponseStatusNoInternet()
        {
			UnityEngine.Analytics.Analytics.CustomEvent("AddCreditSuccessRate", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "Status", "NoInternet" }
			});

#region BigTimeQATest
            ScoreManager.Instance.AddCreditFailureType = "noInternet";
#endregion

            // Only the no-internet path passes true to OnCallFailed.
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, true);
            }
        }
    }
}
