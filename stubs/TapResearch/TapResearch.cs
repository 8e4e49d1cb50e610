// Stand-in for the TapResearch survey SDK: a plain service. Once configured a survey is available; ShowSurvey opens
// the survey modal and dismisses it at once, with no reward.
using System;

public class TapResearch
{
	public static Action<int, string, string, int> OnDidReceiveReward;
	public static Action OnSurveyModalOpened;
	public static Action OnSurveyModalDismissed;
	public static Action OnSurveyAvailable;
	public static Action OnSurveyNotAvailable;

	private static bool _configured;

	public static void Configure(string apiToken)
	{
		_configured = true;
		OnSurveyAvailable?.Invoke();
	}

	public static bool IsSurveyAvailable()
	{
		return _configured;
	}

	public static void ShowSurvey()
	{
		OnSurveyModalOpened?.Invoke();
		OnSurveyModalDismissed?.Invoke();
	}
}
