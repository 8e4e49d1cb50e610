/*
 * The Free Stuff button of a cross-promotion offer (GAME_REWARD): it opens the promoted game's
 * store page and, while the reward is still unclaimed, claims the app bonus credit for it.
 */
namespace TALNETRO
{
    public class NewGameRewardButton : FreeButton
    {
        public void CallbackDraneVelsOffers()
        {
            OpenAppStore.Open(_appleID, _androidID);

            if (PlatformOfferRewardsManager.Instance.GetReward() > 0)
            {
                PlatformOfferRewardsManager.Instance.CallForCurrentAppRewardCredit();
            }
        }
    }
}
