// Stands in for the Singular analytics SDK (SingularSDK). Nothing is sent anywhere: the
// events and revenues the game reports are only kept in memory.
using System.Collections.Generic;

public static class SingularSDK
{
    private static readonly List<string> s_events = new List<string>();
    private static bool s_initialized;

    public static void InitializeSingularSDK()
    {
        s_initialized = true;
    }

    // An event name with optional name/value pairs, e.g. Event("Level", "NUMBER", "10").
    public static void Event(string name, params object[] args)
    {
        s_events.Add(args.Length == 0 ? name : name + " " + string.Join(",", args));
    }

    public static void Revenue(string currency, double amount)
    {
        s_events.Add("__iap__ " + currency + " " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
