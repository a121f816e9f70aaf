/// <summary>
/// Dress-up body zones; NONE is -1, so Hair starts at 0.
/// </summary>
public enum PuppetZone
{
    NONE = -1,
    Hair,
    Top,
    Bottom,
    Shoes,
}
