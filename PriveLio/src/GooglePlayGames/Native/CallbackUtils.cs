/*
 * Wraps callbacks of one, two or three arguments so that, when a caller on another thread invokes
 * them, the arguments are captured and the real callback is queued through
 * PlayGamesHelperObject.RunOnGameThread instead of running on the calling thread.
 */
using System;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal static class CallbackUtils
    {
        internal static Action<T> ToOnGameThread<T>(Action<T> toConvert)
        {
            // A null callback becomes an empty delegate, so callers can invoke the result without
            // a null check.
            if (toConvert == null)
            {
                return delegate { };
            }

            // The value is captured by the outer lambda when it is invoked, and the inner lambda
            // that reaches the game thread reuses that captured value.
            return (value) =>
            {
                PlayGamesHelperObject.RunOnGameThread(() => toConvert(value));
            };
        }

        internal static Action<T1, T2> ToOnGameThread<T1, T2>(Action<T1, T2> toConvert)
        {
            if (toConvert == null)
            {
                return delegate { };
            }

            return (first, second) =>
            {
                PlayGamesHelperObject.RunOnGameThread(() => toConvert(first, second));
            };
        }

        internal static Action<T1, T2, T3> ToOnGameThread<T1, T2, T3>(Action<T1, T2, T3> toConvert)
        {
            if (toConvert == null)
            {
                return delegate { };
            }

            return (first, second, third) =>
            {
                PlayGamesHelperObject.RunOnGameThread(() => toConvert(first, second, third));
            };
        }
    }
}
