using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads the user's data (GET_USER_INFO). GetUserInfoStart, GetUserInfoPot and GetUserInfoEnd send the
    /// same fields to other paths; NetworkCommunication parses the reply.
    /// </summary>
    public class GetUserInfo : SimpleRequest
    {
        public GetUserInfo(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
        {
        }

        protected override void Initialize()
        {
            if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            AddField("token", NetworkID.UserAccessToken);
        }
    }
}
