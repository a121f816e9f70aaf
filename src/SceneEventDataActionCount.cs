/// <summary>
/// Carries a count under the EVENT_DRESSUP_ACTION_COUNT id, which its constructor fixes.
/// </summary>
public class SceneEventDataActionCount : SceneEventData
{
    public int actionCount;

    public SceneEventDataActionCount(int actionCount) : base(SceneEventDefs.EVENT_DRESSUP_ACTION_COUNT)
    {
        this.actionCount = actionCount;
    }
}
