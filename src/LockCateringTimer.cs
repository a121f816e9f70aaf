/*
 * Locks on the inherited catering state match or once the frame time summed in _time reaches
 * triggerTime.
 */
using UnityEngine;

public class LockCateringTimer : LockCateringSlot
{
    public LockCateringTimer(LockTriggerData triggerData) : base(triggerData)
    {
        
    }

    public override void Update()
    {
        _time += Time.deltaTime;

        if (_time >= _triggerData.triggerTime)
        {
            _hasToLock = true;
        }
    }
}
