using UnityEngine;

namespace TALNETRO
{
	public class OpenAppStore {

		public static void RateApp(string saveKey, string appleId, string androidId)
		{
			Application.OpenURL("market://details?id=" + androidId);
			// Written right after the URL call, whether or not a store opens.
			PlayerPrefs.SetInt(saveKey, 1);
		}

		public static void Open(string appleId, string androidId)
		{
			Application.OpenURL ("market://details?id=" + androidId);
		}

		public static void MoreGames(string appleId, string androidId)
		{
			Application.OpenURL("market://search?q=pub:TALNETRO+Games+Inc");
		}
	}
}
