// Stand-in for the Firebase Analytics plug-in (Firebase Unity SDK): events are kept in a list, not sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    /// <summary>
    /// One named value sent with an event.
    /// </summary>
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    /// <summary>
    /// An event as it was logged.
    /// </summary>
    public class LoggedEvent
    {
        public string Name { get; }
        public Parameter[] Parameters { get; }

        public LoggedEvent(string name, Parameter[] parameters)
        {
            Name = name;
            Parameters = parameters;
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Every event logged in this run, in order.
        /// </summary>
        public static readonly List<LoggedEvent> LoggedEvents = new List<LoggedEvent>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            LoggedEvents.Add(new LoggedEvent(name, parameters));
        }
    }
}
