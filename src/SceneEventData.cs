/// <summary>
/// An event a scene hands to its lock triggers; id is one of SceneEventDefs.
/// </summary>
public class SceneEventData
{
    public string id;

    public SceneEventData(string id)
    {
        this.id = id;
    }
}
