/*
 * Locks on the inherited backstage state match or once summed frame time reaches triggerTime.
 */
using UnityEngine;

public class LockBackstageTimer : LockBackstageSlot
{
	public LockBackstageTimer(LockTriggerData triggerData) : base(triggerData)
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
