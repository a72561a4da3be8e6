using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed when a custom native ad finishes loading or when it is clicked.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the native ad.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
