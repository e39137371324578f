// Stand-in for the native ads / billing / analytics / network bridge (PluginManager, EventHelper): records what it is sent.
using System;
using System.Collections.Generic;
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
    public readonly List<KeyValuePair<string, string>> UserProperties = new List<KeyValuePair<string, string>>();
    public void SetUserProperty(string key, string value) => UserProperties.Add(new KeyValuePair<string, string>(key, value));
}

public static class EventHelper
{
    public static readonly List<KeyValuePair<string, bool>> ScreenEvents = new List<KeyValuePair<string, bool>>();
    // the flag's meaning is not revealed by the callers: recorded as given
    public static void sendScreenEvent(string screenName, bool flag) => ScreenEvents.Add(new KeyValuePair<string, bool>(screenName, flag));
}
