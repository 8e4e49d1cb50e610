using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// The reply handling GetUserInfo, CheckVersion, GetWinners and LikeWinner share: code 0 passes the data
    /// on, any other code retries, and a failure reports OnCallFailed.
    /// </summary>
    public abstract class SimpleRequest : NetworkRequest
    {
        protected SimpleRequest(REST restType, string url, bool needToken) : base(restType, url, needToken)
        {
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
