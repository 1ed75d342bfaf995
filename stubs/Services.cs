// Stand-ins for the ad and analytics services the game calls (global namespace). No ad is shown,
// nothing is earned or sent: each records what it is asked. Instance is null unless one is in
// the scene.
using System.Collections.Generic;
using UnityEngine;

public class IntervalFullscreenAds : MonoBehaviour
{
    public static IntervalFullscreenAds Instance { get; private set; }

    public List<string> shown = new List<string>();
    public float holdUntil;

    void Awake() { Instance = this; }

    public void Show(string placement)
    {
        shown.Add(placement);
        Debug.Log("Interval ad asked for: " + placement);
    }

    public void HoldIntervalAdsForSeconds(float seconds) { holdUntil = Time.realtimeSinceStartup + seconds; }
}

public class AppMetricaControl : MonoBehaviour
{
    public static AppMetricaControl Instance { get; private set; }

    public List<string> events = new List<string>();

    void Awake() { Instance = this; }

    public void pSetEventKeyVal(string key, string value) { events.Add(key + "=" + value); }
}

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance { get; private set; }

    public List<string> events = new List<string>();

    void Awake() { Instance = this; }

    public void pSetEventKeyVal(string key, string value) { events.Add(key + "=" + value); }
}
