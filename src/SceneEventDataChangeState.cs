/// <summary>
/// Scene.ChangeState fills currentState with the class name of the state it enters.
/// </summary>
public class SceneEventDataChangeState : SceneEventData
{
    public string currentState;

    public SceneEventDataChangeState(string currentState) : base(SceneEventDefs.EVENT_CHANGE_STATE)
    {
        this.currentState = currentState;
    }
}
