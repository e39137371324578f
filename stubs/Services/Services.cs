// Stand-in for the native ads / billing / analytics / network bridge (PluginManager, EventHelper): ads and analytics do nothing.
using System;
using UnityEngine;

public class PluginManager
{
    static PluginManager instance;
    public static PluginManager Instance => instance ??= new PluginManager();

    // Billing answers unpaid; only a test's own call may set this to make it answer paid.
    public static bool PaidForTests;

    public bool IsAdRemovedByIAP;
    public bool isIap { get; private set; }
    public readonly AnalyticsPlugin analyticsPlugin = new AnalyticsPlugin();

    public void AddNetworkCheckCallBack(Action<string> callback) => callback?.Invoke("ok");

    // answers on the next engine frame; isIap is true while the purchase is pending
    public void Purchase(string productId, Action<bool> onResult)
    {
        isIap = true;
        float asked = Time.time;
        Action answer = null;
        answer = () =>
        {
            if (Time.time <= asked) return;
            Engine.Frame -= answer;
            isIap = false;
            onResult?.Invoke(PaidForTests);
        };
        Engine.Frame += answer;
    }
}

public class AnalyticsPlugin
{
    public void SetUserProperty(string key, string value) { }
}

public static class EventHelper
{
    public static void sendScreenEvent(string screenName, bool flag) { }
}
