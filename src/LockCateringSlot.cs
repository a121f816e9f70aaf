/*
 * Locks when a change-state scene event reports the state named by CateringSlotState; Update is
 * emptied so elapsed time never triggers the lock.
 */
using UnityEngine;

public class LockCateringSlot : LockSceneTriggerBase
{
    private string cateringState;

    public LockCateringSlot(LockTriggerData triggerData) : base(triggerData)
    {
        // Throws KeyNotFoundException when custom data lacks CateringSlotState.
        cateringState = triggerData.customData["CateringSlotState"];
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
                if (changeStateEventData.currentState == cateringState)
                {
                    // Once set, _hasToLock is never cleared here, so later states don't unlock.
                    _hasToLock = true;
                }
            }
        }
    }
}
