/// <summary>
/// Lock targets, a scene or buttons, numbered from 0, with NONE at -1.
/// </summary>
public enum LockTargetModeEnum
{
    NONE = -1,
    SCENE,
    BUTTONS,
}
