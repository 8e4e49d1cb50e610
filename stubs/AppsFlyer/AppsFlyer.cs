// Stand-in for the AppsFlyer attribution SDK: a plain service that tracks nothing.
public class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setAppID(string appId)
	{
	}

	public static void init(string devKey, string callbackObjectName)
	{
	}
}
