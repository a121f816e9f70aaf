using UnityEngine;

/// <summary>
/// Base of the zones that act on an action object handed to them (tapped or dropped).
/// </summary>
public class ActionZone : CustomMono
{
    /// <summary>
    /// Hook: subclasses decide what the object does here. The base zone ignores it.
    /// </summary>
    public virtual void DoActionWithActionObject(ActionObject actionObject)
    {
    }
}
