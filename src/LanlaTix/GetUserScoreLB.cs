using TALNETRO;

namespace LanlaTix
{
    /// <summary>
    /// Reads the user's leaderboard entry for a game (GET_USER_SCORE_PA_LB). It sends the same fields as
    /// AddUserScoreLB; the reply is the game's saved progress.
    /// </summary>
    public class GetUserScoreLB : AddUserScoreLB
    {
        public GetUserScoreLB(REST restType, string url, string score, string md5Salt, string gameId, bool needToken = true)
            : base(restType, url, score, md5Salt, gameId, needToken)
        {
        }
    }
}
