// Replacement for the Mixpanel analytics plugin that AnalyticsManager calls. The service itself is not
// rebuilt and nothing goes over the network: each event or people update is kept here, with the super
// properties it would carry, and printed, so that the example and the tests can read what was sent.
using System.Collections.Generic;
using UnityEngine;

public static class Mixpanel
{
    public class Call
    {
        public string name;
        public Dictionary<string, object> properties;
    }

    public static string Token;
    public static string DistinctID = System.Guid.NewGuid().ToString("N");
    public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();
    public static List<Call> Sent = new List<Call>();

    public static void SendEvent(string eventName, Dictionary<string, object> properties)
    {
        Dictionary<string, object> all = new Dictionary<string, object>(SuperProperties);
        foreach (var p in properties) all[p.Key] = p.Value;
        Keep(eventName, all);
    }

    public static void SendPeople(Dictionary<string, object> properties, string operation)
    {
        Keep("people." + operation, new Dictionary<string, object>(properties));
    }

    static void Keep(string name, Dictionary<string, object> properties)
    {
        Sent.Add(new Call { name = name, properties = properties });
        List<string> parts = new List<string>();
        foreach (var p in properties) parts.Add(p.Key + "=" + p.Value);
        Debug.Log("Mixpanel " + name + " {" + string.Join(", ", parts) + "}");
    }
}
