/*
 * Locks on the inherited concert state match or once the frame time summed in _time reaches
 * triggerTime.
 */
using UnityEngine;

public class LockConcertSlotTimer : LockConcertSlot
{
    public LockConcertSlotTimer(LockTriggerData triggerData) : base(triggerData)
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
