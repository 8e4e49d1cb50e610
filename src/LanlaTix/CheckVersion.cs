using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Asks whether this app version (in the URL) is current (CHECK_APP_VERSION). The raw reply goes to
    /// NetworkCommunication.OnCheckVersion.
    /// </summary>
    public class CheckVersion : SimpleRequest
    {
        public CheckVersion(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
        {
        }

        protected override void Initialize()
        {
            AddField("productName", "talnetro-games-36");
            AddField("platform", Constants.PLATFORM);
        }
    }
}
