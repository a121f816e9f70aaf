/*
 * Locks on the inherited finished-zone threshold or once frame time summed in _time reaches
 * triggerTime.
 */
using UnityEngine;

public class LockMakeUpSlotTimer : LockMakeUpSlot
{
    public LockMakeUpSlotTimer(LockTriggerData triggerData) : base(triggerData)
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
