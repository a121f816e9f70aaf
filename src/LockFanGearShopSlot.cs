/*
 * Locks when a change-state scene event reports the state named by FanGearShopSlotState; the empty
 * Update keeps elapsed time from locking.
 */
using UnityEngine;

public class LockFanGearShopSlot : LockSceneTriggerBase
{
    private string fanGearShopState;

    public LockFanGearShopSlot(LockTriggerData triggerData) : base(triggerData)
    {
        // Throws KeyNotFoundException if FanGearShopSlotState is missing from custom data.
        fanGearShopState = triggerData.customData["FanGearShopSlotState"];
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
                if (changeStateEventData.currentState == fanGearShopState)
                {
                    // The lock flag is only ever set here, never cleared.
                    _hasToLock = true;
                }
            }
        }
    }
}
