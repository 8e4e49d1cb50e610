/*
 * Uploads achievement data for one game with an MD5 key over salt, user ID and game ID, and flags
 * whether a guest ID is stored. Non-zero 200 replies and 412 replies go to RetryCall instead of
 * the failure callback. Transport failures and a lost connection both call OnCallFailed with
 * false.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class AddUserAchievement : NetworkRequest
    {
        private string _achievementData;
        private string _md5Salt;
        private string _gameId;

        public AddUserAchievement(REST restType, string url, string data, string md5Salt, string gameId, bool needToken = true) : base(restType, url, needToken)
        {
            _achievementData = data;
            _md5Salt = md5Salt;
            _gameId = gameId;
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
            AddField("achievements", _achievementData);
            //GAME
            AddField("gameName", _gameId);
            AddField("productName", "talnetro-games-36");
            // e.g. salt s, user 42 and game g hash "s42g"; the achievement data itself is not part
            // of the key.
            string key = MD5Core.GetHashString(_md5Salt + NetworkID.UserID + _gameId).ToLower();
            AddField("key", key); // md5Salt + userid + gameId
            AddField("method", "1"); // isn't used
            
            //For guest case
            if (PlayerPrefs.GetString("BigTimeGuestID", string.Empty) == string.Empty)
            {
                AddField("guest", "2");
            }
            else
            {
                AddField("guest", "1");
            }
        }

        protected override void ResponseStatus200()
        {
            if (_responseCode == 0)
            {
                if (OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
            }
            else
            {
                RetryCall();
            }
        }

        protected override void ResponseStatus412()
        {
            RetryCall();
        }

        protected override void ResponseStatusFailed()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        /// <summary>
        /// Unlike the credit requests, a lost connection is reported with false, the same as any
        /// other failure.
        /// </summary>
        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }
    }
}
