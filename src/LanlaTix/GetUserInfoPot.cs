using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads the user's data after a draw (GET_USER_POT).
    /// </summary>
    public class GetUserInfoPot : GetUserInfo
    {
        public GetUserInfoPot(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
        {
        }
    }
}
