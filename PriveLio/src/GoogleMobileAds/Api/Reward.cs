/*
 * Reward data passed with the rewarded-ad event: a type string and a double amount, both settable.
 * The video wrapper ignores both fields and only notes that a reward arrived.
 */
namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Reward that is given to the user when a rewarded ad is presented for viewing.
    /// </summary>
    public class Reward : EventArgs
    {

        /// <summary>
        /// Gets the reward type.
        /// </summary>
        /// <value>The type.</value>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the reward amount.
        /// </summary>
        /// <value>The amount.</value>
        public double Amount
        {
            get;
            set;
        }
    }
}
