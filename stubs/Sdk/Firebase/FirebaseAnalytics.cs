/*
 * Stand-in for Firebase Analytics (Firebase.Analytics), written from AdMob*Impl.cs,
 * OptionPopupHandler.cs and SeltaVex/Push.cs: events and user properties are printed to the
 * console, nothing is sent.
 */
using System;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        /// <summary>
        /// Firebase also has a long overload. Here, int and long values bind to this double
        /// constructor instead.
        /// </summary>
        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + (value ?? "null");
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("[FirebaseAnalytics] LogEvent " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[FirebaseAnalytics] LogEvent " + name + " {"
                + (parameters == null ? "" : string.Join(", ", parameters.Select(p => p.ToString()))) + "}");
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[FirebaseAnalytics] SetUserProperty " + name + "=" + property);
        }
    }
}
