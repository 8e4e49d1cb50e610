/*
 * Opens the game's profile in the Twitter app, falling back to the browser, and posts tweets with
 * hashtags and an image through TwitterKit. ComposeTweet saves the text, image and callback, then
 * logs in or reuses the current session. LoginComplete starts the composer, whose success, failure
 * and cancel handlers each call the callback once and clear it. The follow flow depends on
 * OnApplicationPause: going to the background skips the web fallback, and coming back reports
 * success to the follow callback.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TwitterKit.Unity;

namespace TALNETRO
{
    public class TwitterManager : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Held until the app returns to the foreground, where it is called with true and then
        /// cleared.
        /// </summary>
        private static Action<bool> _followCallback;
        private static Action<bool> _tweetCallback;
        /// <summary>
        /// Saved by ComposeTweet because the login callback only receives a session. LoginComplete
        /// reads these fields back.
        /// </summary>
        private string _currentTweet;
        private string _currentTweetImageUri;
        private bool _initialized = false;
        /// <summary>
        /// Set by OnApplicationPause. OpenBigTimeTwitter reads it to tell whether the app URL took
        /// the player out of the game.
        /// </summary>
        private bool _appInBackground = false;
        private bool _pausedSinceFollow = false;
        private static TwitterManager _instance;
        #endregion

        #region Properties
        public static TwitterManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(TwitterManager)) as TwitterManager;
                    if (_instance == null)
                    {
                        _instance = new GameObject("TwitterManager").AddComponent<TwitterManager>();
                    }
                }
                return _instance;
            }
        }
        #endregion

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// On every resume the pending follow callback gets true, whichever page was opened. It is
        /// then cleared, so a later resume does not call it again.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            _appInBackground = pause;
            if (pause)
            {
                _pausedSinceFollow = true;
            }

            if (!pause)
            {
                if (_followCallback != null)
                {
                    _followCallback(true);
                }
                _followCallback = null;
            }
        }

        #region Twitter kit public Methods
        /// <summary>
        /// Calls Init while _initialized is false. It then either uses the existing session or asks
        /// TwitterKit to log in, and both paths reach LoginComplete on success.
        /// </summary>
        private void Login()
        {
            if (!_initialized)
            {
                Twitter.Init();
            }

            TwitterSession session = Twitter.Session;
            if (session == null)
            {
                Twitter.LogIn(LoginComplete, LoginFailure);
            }
            else
            {
                LoginComplete(session);
            }
        }

        /// <summary>
        /// Replaces any earlier follow callback that has not fired yet.
        /// </summary>
        public void FollowUs(Action<bool> callback = null)
        {
            _followCallback = callback;
            StartCoroutine(OpenBigTimeTwitter());
        }

        /// <summary>
        /// Tries the app URL first. If after one second the app has not gone to the background, the
        /// web profile is opened instead.
        /// </summary>
        IEnumerator OpenBigTimeTwitter()
        {
            _pausedSinceFollow = false;
            Application.OpenURL("twitter:///user?screen_name=SampleGameApp");
            yield return new WaitForSeconds(1);
            if (!_appInBackground && !_pausedSinceFollow)
            {
                Application.OpenURL("https://www.twitter.com/SampleGameApp");
            }
        }

        public void ComposeTweet(string tweet, string imageUri, Action<bool> callback = null)
        {
            _tweetCallback = callback;
            _currentTweet = tweet;
            _currentTweetImageUri = imageUri;
            Login();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Picks tags from the shuffled hashtags. A tweet containing the ticket phrase gets the
        /// first two tags, and any other tweet gets one tag at a random index in 0..4.
        /// </summary>
        private void StartComposer(string tweet, string imageUri, Action<bool> callback = null)
        {
            string[] hashtags = { "#BigTime", "#PlayToWin", "#WinMoney", "#Free2Win", "#WinCash" };
            hashtags.Shuffle();

            string[] tags;
            if (tweet.Contains("Pick my ticket for the"))
            {
                tags = new string[] { hashtags[0], hashtags[1] };
            }
            else
            {
                tags = new string[] { hashtags[UnityEngine.Random.Range(0, hashtags.Length)] };
            }

			if (Application.platform == RuntimePlatform.Android && string.IsNullOrEmpty(imageUri))
			{
                string shareImageSourcePath = Path.Combine(Application.streamingAssetsPath, ("fb_share.png"));
				WWW shareImageRequest = new WWW(shareImageSourcePath);
				while (!shareImageRequest.isDone) {}
                string cachePath = Application.persistentDataPath + "/" + "fb_share.png";
				File.WriteAllBytes(cachePath, shareImageRequest.bytes);
				shareImageRequest.Dispose();
				imageUri = "file://" + cachePath;
				PlatformDebugConsole.Print("imageUri = " + imageUri);
			}

            // Each of the three outcome handlers calls the tweet callback at most once and then
            // clears it, so one compose never reports twice.
            Twitter.Compose(Twitter.Session, imageUri, tweet, tags,
          (string tweetId) =>
          {
              PlatformDebugConsole.Print("Tweet Success, tweetId = " + tweetId);
              if (_tweetCallback != null)
              {
                  _tweetCallback(true);
              }
              _tweetCallback = null;
          },
          (ApiError error) =>
          {
              PlatformDebugConsole.Print("Tweet Failed " + error.message);
              if (_tweetCallback != null)
              {
                  _tweetCallback(false);
              }
              _tweetCallback = null;
          },
          () =>
          {
              PlatformDebugConsole.Print("Compose cancelled");
              if (_tweetCallback != null)
              {
                  _tweetCallback(false);
              }
              _tweetCallback = null;
          });
        }
        #endregion

        #region Twitter callback functions
        /// <summary>
        /// Starts the composer for the tweet that ComposeTweet saved, with or without a callback.
        /// </summary>
        private void LoginComplete(TwitterSession session)
        {
            PlatformDebugConsole.Print("TwitterManager LoginComplete session " + session);
            StartComposer(_currentTweet, _currentTweetImageUri, _tweetCallback);
        }

        private void LoginFailure(ApiError error)
        {
            PlatformDebugConsole.Print("TwitterManager LoginFailure");
            Debug.Log("code=" + error.code + " msg=" + error.message);
            if (_tweetCallback != null)
            {
                _tweetCallback(false);
            }
            _tweetCallback = null;
        }
        #endregion
    }
}
