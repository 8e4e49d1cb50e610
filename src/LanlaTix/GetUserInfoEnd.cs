using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads the user's data at the end of a session (GET_USER_END).
    /// </summary>
    public class GetUserInfoEnd : GetUserInfo
    {
        public GetUserInfoEnd(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
        {
        }
    }
}
