/*
 * Holds the callbacks an ad wrapper reports to: load result, shown, close with a flag, and reward.
 */
using System;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
    public class AdManagerCallbackListener
    {
        public Action<bool> OnAdLoad;
        public Action OnAdShown;
        public Action<bool> OnAdClosed;
        public Action<bool> OnRewarded;
    }
}
