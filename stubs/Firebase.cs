// Stand-in for the Firebase Analytics plug-in (Firebase Unity SDK): events are kept in a list, not sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    /// <summary>One named value sent with an event.</summary>
    public class Parameter
    {
        public readonly string name;
        public readonly object value;
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every event logged in this run, in order, with its parameters.</summary>
        public static readonly List<(string name, Parameter[] parameters)> LoggedEvents = new List<(string, Parameter[])>();

        public static void LogEvent(string name, params Parameter[] parameters) => LoggedEvents.Add((name, parameters));
    }
}
