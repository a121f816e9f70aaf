/// <summary>
/// Actions on a special popup, sent by enum name as the analytics action parameter.
/// </summary>
public enum AnalyticsSpecialPopUpAction
{
    CLICK,
}
