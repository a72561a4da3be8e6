namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom template native ad type.
        /// </summary>
        CustomTemplate
    }
}
