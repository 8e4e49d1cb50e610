using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Adds the user's like to a winner (LIKE_WINNER; the winner id is in the URL). The page the winner was
    /// listed on is sent when known.
    /// </summary>
    public class LikeWinner : SimpleRequest
    {
        private string _winnerUserId;
        private string _page;

        public LikeWinner(REST restType, string url, string winnerUserId, string page, bool needToken = true) : base(restType, url, needToken)
        {
            _winnerUserId = winnerUserId;
            _page = page;
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
            AddField("winnerUserId", _winnerUserId);
            if (!string.IsNullOrEmpty(_page))
            {
                AddField("page", _page);
            }
        }
    }
}
