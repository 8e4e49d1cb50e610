// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in service. It signs in the local identity
// that the settings FB_USER_ID and FB_ACCESS_TOKEN name and answers every call at once, as a user with no friends.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		private class Result : IResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public string RawResult { get; set; }
		}

		private static long _lastId;

		/// <summary>The local identity (settings FB_USER_ID and FB_ACCESS_TOKEN); tests may set them.</summary>
		public static string LocalUserId { get; set; } = Environment.GetEnvironmentVariable("FB_USER_ID");
		public static string LocalAccessToken { get; set; } = Environment.GetEnvironmentVariable("FB_ACCESS_TOKEN");

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// Calls onInitComplete at once and ignores the other arguments, whereas the Facebook SDK
		/// initializes asynchronously and calls back later.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
		}

		/// <summary>
		/// Ignores the permissions and shows no login dialog, unlike the Facebook SDK.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<IResult> callback = null)
		{
			if (string.IsNullOrEmpty(LocalUserId) || string.IsNullOrEmpty(LocalAccessToken))
			{
				callback?.Invoke(new Result { Error = "No Facebook identity: FB_USER_ID and FB_ACCESS_TOKEN are not set" });
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalUserId, TokenString = LocalAccessToken };
			Answer(callback, new { user_id = LocalUserId, access_token = LocalAccessToken });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IResult> callback = null)
		{
			Answer(callback, new { postId = LocalUserId + "_" + (++_lastId) });
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IResult> callback = null)
		{
			Answer(callback, new { request = (++_lastId).ToString(), to = to });
		}

		/// <summary>Graph API: the signed-in user has no friends, so every list is empty.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback = null)
		{
			// Ignores the query and method, unlike the Facebook SDK, which sends the request to
			// the Graph API.
			Answer(callback, new { data = new object[0] });
		}

		private static void Answer(FacebookDelegate<IResult> callback, object raw)
		{
			callback?.Invoke(new Result { RawResult = JsonConvert.SerializeObject(raw) });
		}
	}
}
