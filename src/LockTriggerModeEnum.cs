/// <summary>
/// Lock triggers TIME_TRIGGER, EVENT_TRIGGER and MIX_TRIGGER, with the explicit values 0 to 2.
/// </summary>
public enum LockTriggerModeEnum
{
    TIME_TRIGGER = 0,
    EVENT_TRIGGER = 1,
    MIX_TRIGGER = 2,
}
