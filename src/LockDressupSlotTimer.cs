/*
 * Locks on the inherited action-count threshold or once frame time summed in _time reaches
 * triggerTime.
 */
using UnityEngine;

public class LockDressupSlotTimer : LockDressupSlot
{
    public LockDressupSlotTimer(LockTriggerData triggerData) : base(triggerData)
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
