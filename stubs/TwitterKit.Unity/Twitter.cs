// Stand-in for Twitter Kit for Unity: a plain service. LogIn gives a local session at once and Compose posts at once.
using System;

namespace TwitterKit.Unity
{
	public class TwitterSession
	{
	}

	public class ApiError
	{
		public int code;
		public string message;
	}

	public static class Twitter
	{
		private static long _lastTweetId;

		public static TwitterSession Session { get; private set; }

		public static void Init()
		{
		}

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			Session = new TwitterSession();
			successCallback(Session);
		}

		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
		{
			successCallback((++_lastTweetId).ToString());
		}
	}
}
