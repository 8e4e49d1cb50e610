/*
 * Native ad types, whose only member is CustomTemplate with value 0.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
