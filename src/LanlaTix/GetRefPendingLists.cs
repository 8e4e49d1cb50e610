/*
 * Fetches a list using only the access token and routes every non-success outcome except a lost
 * connection through one error dialog. Non-zero replies, 412 replies and transport failures all
 * show the generic request error and call OnCallFailed once that dialog closes. A lost connection
 * is left to the base class handling.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class GetRefPendingLists : NetworkRequest
    {
        public GetRefPendingLists(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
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
                FailedRequest();
            }
        }

        protected override void ResponseStatus412()
        {
            FailedRequest();
        }

        protected override void ResponseStatusFailed()
        {
            FailedRequest();
        }

        protected override void ResponseStatusNoInternet()
        {
            base.ResponseStatusNoInternet();
        }

        /// <summary>
        /// OnCallFailed is deferred into the dialog callback, so callers learn of the failure only
        /// after the user dismisses the dialog.
        /// </summary>
        private void FailedRequest()
        {
            ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (type) =>
            {
                if(OnCallFailed != null)
                {
                    OnCallFailed(_restType, false);
                }
            }, null);
        }
    }
}
