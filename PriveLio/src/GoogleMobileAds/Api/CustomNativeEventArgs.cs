/*
 * Event data holding a custom native template ad in a settable property; nothing else is stored or
 * checked.
 */
namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// The event arguments passed when an ad triggers .
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {

        /// <summary>
        /// Gets the native ad.
        /// </summary>
        /// <value>The native ad.</value>
        public CustomNativeTemplateAd nativeAd
        {
            get;
            set;
        }
    }
}
