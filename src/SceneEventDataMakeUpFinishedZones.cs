/// <summary>
/// Carries a finished-zone count under the fixed EVENT_MAKEUP_ZONE_COUNT id for lock triggers.
/// </summary>
public class SceneEventDataMakeUpFinishedZones : SceneEventData
{
    public int finishedZones;

    public SceneEventDataMakeUpFinishedZones(int finishedZones) : base(SceneEventDefs.EVENT_MAKEUP_ZONE_COUNT)
    {
        this.finishedZones = finishedZones;
    }
}
