/*
 * Creates one shared instance on first use and sends three fixed event names to
 * Analytics.LogEvent. The special-popup event also carries the action name and the app id as
 * parameters.
 */
using System.Collections.Generic;
using AnalyticsService;

/// <summary>
/// Sends the game's tracking events to the analytics service.
/// </summary>
public class AnalyticsManager
{
    private static AnalyticsManager _instance;

    /// <summary>
    /// The first call creates the instance; later calls return that same one.
    /// </summary>
    public static AnalyticsManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AnalyticsManager();
        }
        return _instance;
    }

    public void TrackObjectiveCompleted()
    {
        Analytics.LogEvent("objective_completed");
    }

    public void TrackPhoto()
    {
        Analytics.LogEvent("photo");
    }

    public void TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction action, string appId)
    {
        // action.ToString() sends the enum name, such as CLICK.
        Analytics.LogEvent("navigation_special_popup",
            new KeyValuePair<string, object>("action", action.ToString()),
            new KeyValuePair<string, object>("appId", appId));
    }
}
