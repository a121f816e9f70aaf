/*
 * Locks on the inherited fan gear shop state match or once frame time summed in _time reaches
 * triggerTime.
 */
using UnityEngine;

public class LockFanGearShopTimer : LockFanGearShopSlot
{
    public LockFanGearShopTimer(LockTriggerData triggerData) : base(triggerData)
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
