/// <summary>
/// Make-up tool types Lipstick, Eyeshadow and Blush from 0, with NONE at -1.
/// </summary>
public enum MakeUpToolType
{
    NONE = -1,
    Lipstick,
    Eyeshadow,
    Blush,
}
