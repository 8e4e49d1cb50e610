using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads a page of past draw winners (GET_WINNER). Without a page (page below 1) the server gives the
    /// latest winners.
    /// </summary>
    public class GetWinners : SimpleRequest
    {
        private int _winnerNum;
        private int _page;

        public GetWinners(REST restType, string url, int winnerNum, int page, bool needToken = true) : base(restType, url, needToken)
        {
            _winnerNum = winnerNum;
            _page = page;
        }

        protected override void Initialize()
        {
            AddField("winnerNum", _winnerNum.ToString());
            if (_page > 0)
            {
                AddField("page", _page.ToString());
            }
        }
    }
}
