/*
 * Sends one Unity Analytics custom event named EventName, built from key/value string pairs set in
 * the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MWAnalyticsCustomEvents : MonoBehaviour {
    public string EventName;
    public List<MWAnalyticsEventData> EventData;

    public void SendCustomEvent() {
        Dictionary<string, object> newData = new Dictionary<string, object>();
        foreach (MWAnalyticsEventData data in EventData) {
            // Dictionary.Add throws on a repeated Key, so each key may appear only once in
            // EventData.
            newData.Add(data.Key, data.Value);
        }
        Analytics.CustomEvent(EventName, newData);
    }

    [System.Serializable]
    public class MWAnalyticsEventData {
        public string Key;
        public string Value;
    }
}
