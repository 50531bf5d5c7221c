// Stand-in for the Unity engine: Unity Analytics. Custom events are printed to the console instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            var values = (eventData ?? new Dictionary<string, object>())
                .Select(p => " " + p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Debug.Log("Analytics: " + customEventName + string.Concat(values));
            return AnalyticsResult.Ok;
        }
    }
}
