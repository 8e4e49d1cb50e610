// Stand-in for the Kiip rewards SDK: a plain service. A saved moment finishes at once, its poptart shows and is
// dismissed at once, and it offers no reward (no content event).
using System;

public class Kiip
{
	public class Content
	{
		public int quantity;
	}

	public static event Action sessionStartedEvent;
	public static event Action<string> sessionFailedToStartEvent;
	public static event Action<bool> onSaveMomentFinishedEvent;
	public static event Action<string> onSaveMomentFailedEvent;
	public static event Action<Content> onContentEvent;
	public static event Action onShowNotificationEvent;
	public static event Action onClickNotificationEvent;
	public static event Action onDismissNotificationEvent;
	public static event Action onShowModalEvent;
	public static event Action onDismissModalEvent;
	public static event Action onShowPoptartEvent;
	public static event Action onDismissPoptartEvent;
	public static event Action onVideoShowEvent;
	public static event Action onVideoDismissEvent;

	public static void saveMoment(string momentId)
	{
		onSaveMomentFinishedEvent?.Invoke(true);
	}

	public static void showPoptart()
	{
		onShowPoptartEvent?.Invoke();
		onDismissPoptartEvent?.Invoke();
	}
}
