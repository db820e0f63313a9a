// Stand-in for the Unity engine's ad, analytics and navigation services (UnityEngine.Advertisements, .Analytics, .AI): ads always finish, events are logged.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        /// <summary>The ad "plays" at once: logs a line and answers Finished.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: " + (placementId ?? "default") + " finished");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Logs "Analytics: NAME {key=value, ...}".</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            Debug.Log("Analytics: " + customEventName + data);
        }
    }
}

namespace UnityEngine.AI
{
    internal static class NavigationStandIn
    {
    }
}
