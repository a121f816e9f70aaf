/*
 * Locks when a change-state scene event reports the state named by the BackstageSlotState
 * custom-data entry; the empty Update override drops the base class's time limit.
 */
using UnityEngine;

public class LockBackstageSlot : LockSceneTriggerBase
{
	private string backstageState;

	public LockBackstageSlot(LockTriggerData triggerData) : base(triggerData)
	{
		// Throws KeyNotFoundException if the entry is absent.
		backstageState = triggerData.customData["BackstageSlotState"];
	}

	public override void Update()
	{

	}

	public override void HandleSceneEvent(SceneEventData sceneEventData)
	{
		if (sceneEventData != null && sceneEventData.id == SceneEventDefs.EVENT_CHANGE_STATE)
		{
			SceneEventDataChangeState changeStateEventData = sceneEventData as SceneEventDataChangeState;
			if (changeStateEventData != null)
			{
				if (changeStateEventData.currentState == backstageState)
				{
					_hasToLock = true;
				}
			}
		}
	}
}
