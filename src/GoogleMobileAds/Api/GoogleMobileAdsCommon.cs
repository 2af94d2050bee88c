/*
 * Declares enums for a user's gender and the native ad template type.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }

    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
