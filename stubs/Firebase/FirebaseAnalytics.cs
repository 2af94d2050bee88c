// Stand-in for Firebase Analytics: the analytics service is not reached; each call prints one line.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Console.WriteLine("Analytics screen " + screenName + " (" + screenClass + ")");
        }

        public static void LogEvent(string name) { Console.WriteLine("Analytics event " + name); }
    }
}
