/*
 * Locks once a dressup action-count scene event reports a count at or above the ActionCount
 * custom-data threshold.
 */
using UnityEngine;

public class LockDressupSlot : LockSceneTriggerBase
{
    private int actionCount;

    public LockDressupSlot(LockTriggerData triggerData) : base(triggerData)
    {
        // A missing key throws; a non-integer value leaves the threshold at 0.
        int.TryParse(triggerData.customData["ActionCount"], out actionCount);
    }

    public override void Update()
    {

    }

    public override void HandleSceneEvent(SceneEventData sceneEventData)
    {
        if (sceneEventData != null && sceneEventData.id == SceneEventDefs.EVENT_DRESSUP_ACTION_COUNT)
        {
            SceneEventDataActionCount actionCountEventsData = sceneEventData as SceneEventDataActionCount;
            if (actionCountEventsData != null)
            {
                // With ActionCount "3", a count of 3 or 4 locks and 2 does not.
                if (actionCountEventsData.actionCount >= actionCount)
                {
                    _hasToLock = true;
                }
            }
        }
    }
}
