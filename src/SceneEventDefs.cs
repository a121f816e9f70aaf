/// <summary>
/// Event ids; each value equals its constant's name, and event subclasses pass them to the base
/// constructor.
/// </summary>
public static class SceneEventDefs
{
    public const string EVENT_CHANGE_STATE = "EVENT_CHANGE_STATE";
    public const string EVENT_DRESSUP_ACTION_COUNT = "EVENT_DRESSUP_ACTION_COUNT";
    public const string EVENT_MAKEUP_ZONE_COUNT = "EVENT_MAKEUP_ZONE_COUNT";
}
