using UnityEngine;

/// <summary>
/// Base of the lock overlays; lockController is the controller that created it.
/// </summary>
public class LockBase : CustomMono
{
    public LockController lockController;

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void DoAction()
    {
    }
}
