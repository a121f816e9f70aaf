/*
 * Locks when a change-state scene event reports the state named by ConcertSlotState; Update is
 * emptied so only that event can lock.
 */
using UnityEngine;

public class LockConcertSlot : LockSceneTriggerBase
{
    private string _concertSlot = string.Empty;

    public LockConcertSlot(LockTriggerData triggerData) : base(triggerData)
    {
        // Guarded lookup: a missing ConcertSlotState logs a warning instead of throwing and leaves
        // the field at string.Empty.
        if (triggerData.customData.ContainsKey("ConcertSlotState"))
        {
            _concertSlot = triggerData.customData["ConcertSlotState"];
        }
        else
        {
            Debug.LogWarning("[LockConcertSlot] CustomData needs 'ConcertSlotState' parameter");
        }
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
                // Equals is called on currentState, so a null currentState throws
                // NullReferenceException.
                if (changeStateEventData.currentState.Equals(_concertSlot))
                {
                    _hasToLock = true;
                }
            }
        }
    }
}
