namespace GoogleMobileAds.Api
{
    // Gender definition for ad request.
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }

    /// <summary>
    /// CustomTemplate is the only member, so it is also the default.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate,
    }
}
