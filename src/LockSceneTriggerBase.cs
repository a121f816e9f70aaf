/*
 * Default lock trigger: accumulates frame time each Update and latches _hasToLock once it reaches
 * triggerTime; subclasses override Update and HandleSceneEvent.
 */
using UnityEngine;

public class LockSceneTriggerBase
{
    protected bool _hasToLock;
    protected LockTriggerData _triggerData;

    protected float _time;

    public LockSceneTriggerBase(LockTriggerData triggerData)
    {
        _triggerData = triggerData;
        _time = 0;
    }

    public virtual bool HasToLock()
    {
        return _hasToLock;
    }

	public virtual void Update()
	{
		_time += Time.deltaTime;

		// With triggerTime 0 this locks on the first Update.
		if (_time >= _triggerData.triggerTime)
		{
			_hasToLock = true;
		}
	}

    public virtual void HandleSceneEvent(SceneEventData sceneEventData)
    {
        
    }
}
