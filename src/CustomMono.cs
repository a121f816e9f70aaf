using UnityEngine;

/// <summary>
/// Base of the game's components: an active flag (input handlers skip while false), a ready flag
/// and the cached Transform.
/// </summary>
public class CustomMono : MonoBehaviour
{
    protected bool _active = true;
    protected bool _ready = true;
    protected Transform _transform;

    public bool IsReady
    {
        get
        {
            return _ready;
        }
    }

    protected virtual void Awake()
    {
        _transform = transform;
    }
}
