/*
 * Event data for a failed ad load: only a settable error message, which the rewarded video wrapper
 * writes to its log.
 */
namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// The event arguments passed when an ad fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message from the ad loading error.
        /// </summary>
        /// <value>The message from the ad loading error.</value>
        public string Message
        {
            get;
            set;
        }
    }
}
