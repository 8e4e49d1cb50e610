/*
 * Submits a leaderboard score signed with an MD5 key over score, salt, user ID and game ID,
 * together with guest and Facebook identity fields. A Facebook ID and the current Facebook access
 * token are added only when the Facebook SDK reports a login and the stored Facebook-user flag is
 * 1. Non-zero 200 replies and 412 replies retry. A 412 with code 1 first goes through
 * FacebookManager, with RetryCall as its continuation.
 */
using UnityEngine;
using Facebook.Unity;
using TALNETRO;

namespace LanlaTix
{
    public class AddUserScoreLB : NetworkRequest
    {
        private string _score;
        private string _md5Salt;
        private string _gameId;

        public AddUserScoreLB(REST restType, string url, string score, string md5Salt, string gameId, bool needToken = true) : base(restType, url, needToken)
        {
            _score = score;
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
            AddField("score", _score);
            AddField("listFlag", "1"); // isn't used
            AddField("gameName", _gameId);
            AddField("productName", "talnetro-games-36");
            // e.g. score 500, salt s, user 42 and game g hash "500s42g".
            string key = MD5Core.GetHashString(_score + _md5Salt + NetworkID.UserID + _gameId).ToLower();
            AddField("key", key); // score + md5Salt + userid + gameId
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

            //fbid - for identify user between platforms
            if(FB.IsLoggedIn == true && PlayerPrefs.GetInt("BigTimeFacebookUser") == 1)
            {
                // A saved ID equal to the text null counts as absent and gets the same
                // placeholder, though the token is still sent.
                if (PlatformSharedDataManager.Instance.SavedFBUserID != "null")
                {
                    AddField("fbid", PlatformSharedDataManager.Instance.SavedFBUserID);
                }
                else
                {
                    AddField("fbid", "emailu");
                }
                //fbUserAccessToken - for FB token validation
                AddField("fbUserAccessToken", AccessToken.CurrentAccessToken.TokenString);
            }
            else
            {
                AddField("fbid", "emailu");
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
            switch (_responseCode)
            {
                case 1:// fb token expired
                    {
                        // RetryCall is passed in rather than called, so the retry happens only
                        // when FacebookManager invokes it.
                        FacebookManager.Instance.FBTokenExpirationLeader(RetryCall);
                    }
                    break;
                default:
                    {
                        RetryCall();
                    }
                    break;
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
                OnCallFailed(_restType, false);
            }
        }
    }
}
