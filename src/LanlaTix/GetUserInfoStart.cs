using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads everything the lobby needs at start (GET_USER_START), for the given event type.
    /// </summary>
    public class GetUserInfoStart : GetUserInfo
    {
        private string _eventType;

        public GetUserInfoStart(REST restType, string url, string eventType, bool needToken = true) : base(restType, url, needToken)
        {
            _eventType = eventType;
        }

        protected override void Initialize()
        {
            base.Initialize();
            AddField("eventType", _eventType);
        }
    }
}
