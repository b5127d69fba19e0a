// Stand-in for the analytics service's Analytics class: events are written to the host's log and
// sent nowhere.
using UnityEngine;

public static class Analytics
{
    public static void init() { Host.Write("Analytics: init"); }

    public static void LogEvent(string category, string action, long value)
    {
        Host.Write($"Analytics: {category} / {action} / {value}");
    }
}
