// Stand-in for the Soomla Traceback SDK: a plain service that reports nothing.
namespace Soomla.Traceback
{
	public static class SoomlaTraceback
	{
		public static void InitializeWithUserId(string appKey, string userId)
		{
		}
	}
}
