/*
 * Fetches the active charities, sending only status set to 1 and no token. Only a zero code under
 * HTTP 200 counts as success and reaches OnCallSucceed. Other codes, a 412 and a failed request
 * report OnCallFailed with false. No connection reports it with true, so the caller can tell the
 * offline case apart.
 */
using UnityEngine;
using SmartLocalization;
using TALNETRO;

namespace LanlaTix
{
	public class GetActiveCharity : NetworkRequest
    {
        //============================================================
        //call back reference kept inherited from class for each rest api
        //============================================================

        public GetActiveCharity(REST restType, string url, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
        }

        override protected void Initialize()
        {
            AddField("status", "1");
        }

        override protected void ResponseStatus200()
        {
            if (this._responseCode == 0)
            {
                if (this.OnCallSucceed != null)
                    this.OnCallSucceed(this._restType, this._responseData);
            }
            else // error
            {
                if (this.OnCallFailed != null)
                    this.OnCallFailed(this._restType, false);
            }
        }

        override protected void ResponseStatus412()
        {
            if (this.OnCallFailed != null)
                this.OnCallFailed(this._restType, false);
        }

        override protected void ResponseStatusFailed()
        {
            if (this.OnCallFailed != null)
                this.OnCallFailed(this._restType, false);
        }

        override protected void ResponseStatusNoInternet()
        {
			// True here marks the no-connection case; every other failure passes false.
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, true);
        }
    }
}
