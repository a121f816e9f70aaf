/// <summary>
/// Hair variants Short and Long, numbered from 0, with NONE at -1.
/// </summary>
public enum HairVariant
{
    NONE = -1,
    Short,
    Long,
}
