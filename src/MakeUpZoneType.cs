/// <summary>
/// Zone types of a MakeUpZone; Simple, value 0, is the only one.
/// </summary>
public enum MakeUpZoneType
{
    Simple,
}
