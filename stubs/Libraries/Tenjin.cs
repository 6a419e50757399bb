// Stand-in for the Tenjin SDK (BaseTenjin, Tenjin.getInstance): one instance per api key that keeps
// and prints the opt-in state and the connect. It sends nothing.
// Written from the callers in src/ and the SDK's public docs.
using System.Collections.Generic;
using UnityEngine;

public class BaseTenjin
{
    // Tenjin collects unless the app opts out.
    public bool OptedIn { get; private set; } = true;

    public bool Connected { get; private set; }

    public void OptIn()
    {
        OptedIn = true;
        Debug.Log("[Tenjin] opt in");
    }

    public void OptOut()
    {
        OptedIn = false;
        Debug.Log("[Tenjin] opt out");
    }

    public void Connect()
    {
        Connected = true;
        Debug.Log("[Tenjin] connect (" + (OptedIn ? "opted in" : "opted out") + ")");
    }
}

public static class Tenjin
{
    static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    static Tenjin()
    {
        UnityEngine.Host.Reset += () => instances.Clear();
    }

    public static BaseTenjin getInstance(string apiKey)
    {
        apiKey = apiKey ?? "";
        if (!instances.TryGetValue(apiKey, out var instance))
        {
            instance = new BaseTenjin();
            instances[apiKey] = instance;
        }
        return instance;
    }
}
