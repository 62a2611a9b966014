/*
 * Native ad formats; custom templates are the only one defined.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0,
    }
}
