using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
    /// <summary>
    /// Tracks the current play for score and ticket submissions: its id, score, play time, character and
    /// the events earned in it. A play starts on Scene.onStartGame or onRestart; a pause stops the clock,
    /// and so does StopTrackingGame when the game scene is left. The id stays until the next play starts.
    /// </summary>
    public class GamePlayTracker
    {
        private float _startTime;
        private float _playedTime;
        private bool _running;
        private List<string> _eventsEarned = new List<string>();

        public int CharacterID { get; set; }
        public long GameScore { get; set; }
        public string GamePlayID { get; private set; }

        /// <summary>
        /// Whole seconds played in the current play, pauses left out.
        /// </summary>
        public long GamePlayTime
        {
            get { return (long)(_playedTime + (_running ? Time.time - _startTime : 0f)); }
        }

        public static GamePlayTracker Instance
        {
            get { return Nested.instance; }
        }

        private GamePlayTracker()
        {
            GamePlayID = GenerateRandomGamePlayID();
            Scene.onStartGame += StartTrackingGame;
            Scene.onRestart += StartTrackingGame;
            Scene.onPause += PauseTrackingGame;
        }

        /// <summary>
        /// The current UTC time in milliseconds since 1970, as text.
        /// </summary>
        public string GenerateCurrentTimeStamp()
        {
            return Utilities.GetUTCTimeStampMilliseconds().ToString();
        }

        /// <summary>
        /// A new 32-character id; its first 8 characters tell plays apart in ScoreManager's event keys.
        /// </summary>
        public string GenerateRandomGamePlayID()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The active booster's name when the event was earned in the current play, which the booster
        /// multiplies; otherwise empty.
        /// </summary>
        public string GetBoosterID(string gameId, string eventId)
        {
            Booster booster = BoosterManager.Instance.ActiveBooster;
            if (booster == null || booster.Type == BoosterType.NONE || !_eventsEarned.Contains(eventId))
            {
                return string.Empty;
            }
            return booster.Type.ToString();
        }

        public void AddToCurrentEventsEarned(string eventId)
        {
            if (!_eventsEarned.Contains(eventId))
            {
                _eventsEarned.Add(eventId);
            }
        }

        public void StopTrackingGame()
        {
            PauseTrackingGame(true);
        }

        private void StartTrackingGame()
        {
            GamePlayID = GenerateRandomGamePlayID();
            GameScore = 0;
            _eventsEarned.Clear();
            _playedTime = 0f;
            _running = false;
            PauseTrackingGame(false);
        }

        private void PauseTrackingGame(bool isPause)
        {
            if (isPause && _running)
            {
                _playedTime += Time.time - _startTime;
            }
            else if (!isPause && !_running)
            {
                _startTime = Time.time;
            }
            _running = !isPause;
        }

        private class Nested
        {
            internal static readonly GamePlayTracker instance = new GamePlayTracker();
        }
    }
}
