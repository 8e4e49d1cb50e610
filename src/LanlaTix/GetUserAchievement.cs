/*
 * Reads the player's achievements for one game, sending the token, game and product names and a
 * guest flag, with no signing key. Non-zero replies and 412 replies call RetryCall, while failures
 * and a lost connection both report OnCallFailed with false.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class GetUserAchievement : NetworkRequest
    {
        private string _gameId;

        public GetUserAchievement(REST restType, string url, string gameId, bool needToken = true) : base(restType, url, needToken)
        {
            _gameId = gameId;
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
            //GAME
            AddField("gameName", _gameId);
            AddField("productName", "talnetro-games-36");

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

        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }
    }
}
