/*
 * The leaderboard list of the Gameover panel. LoadItem takes the leaderboard reply (a JSON list
 * of LeaderboardScore) and builds one row per score from itemPrefab, whose children "Rank", "Name"
 * and "Score" hold Text components. GetBestScore is the player's own score on the board.
 */
using System.Collections.Generic;
using LanlaTix;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class LeaderboardContent : MonoBehaviour
    {
        /// <summary>
        /// Set when the board holds the player with less than the best score kept on the device,
        /// so the Gameover panel submits that score again.
        /// </summary>
        public static bool IS_FORCE_UPDATE = false;

        public GameObject itemPrefab;
        public ScrollRect scrollRect;

        private List<LeaderboardScore> _scores = new List<LeaderboardScore>();
        private List<GameObject> _items = new List<GameObject>();

        public void LoadItem(string json)
        {
            _scores = JsonConvert.DeserializeObject<List<LeaderboardScore>>(json);

            string key = ExclusiveConstants.SINGLE_GAME_PLATFORM ? PlatformPanelManager.Instance.gameInfo.IdAsString : SceneManager.Instance.gameInfo.IdAsString;
            Dictionary<string, long> hiScores = OfflineCache.Instance.Data.HiScores;
            IS_FORCE_UPDATE = hiScores != null && hiScores.ContainsKey(key) && IndexOfPlayer() != -1 && GetBestScore() < hiScores[key];

            RefreshAndUpdateContent();
        }

        public int CountLeader()
        {
            return _scores.Count;
        }

        public long GetBestScore()
        {
            int index = IndexOfPlayer();
            return index == -1 ? 0 : _scores[index].score;
        }

        private int IndexOfPlayer()
        {
            return _scores.FindIndex(s => s.userId == NetworkID.UserID);
        }

        /// <summary>
        /// Rebuilds the rows from the scores last loaded.
        /// </summary>
        public void RefreshAndUpdateContent()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Destroy(_items[i]);
            }
            _items.Clear();

            for (int i = 0; i < _scores.Count; i++)
            {
                GameObject item = Instantiate(itemPrefab, transform);
                item.transform.Find("Rank").GetComponent<Text>().text = _scores[i].rank.ToString();
                item.transform.Find("Name").GetComponent<Text>().text = _scores[i].fullName;
                item.transform.Find("Score").GetComponent<Text>().text = Conversion.AddCommas(_scores[i].score);
                _items.Add(item);
            }

            ResetPosition();
        }

        public void ResetPosition()
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }
}
