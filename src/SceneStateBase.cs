using UnityEngine;

/// <summary>
/// A state of a Scene; InitState runs when the scene enters it.
/// </summary>
public class SceneStateBase : CustomMono
{
    public virtual void InitState()
    {
        Debug.Log(string.Format("[SceneStateBase] {0} entered", GetType().Name));
    }
}
