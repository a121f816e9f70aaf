/*
 * Locks once a makeup zone-count scene event reports at least the CompletedZonesCount custom-data
 * number of finished zones.
 */
using UnityEngine;

public class LockMakeUpSlot : LockSceneTriggerBase
{
    private int totalFinishedZonesCount;

    public LockMakeUpSlot(LockTriggerData triggerData) : base(triggerData)
    {
        // A missing key throws; a non-integer value leaves the threshold at 0.
        int.TryParse(triggerData.customData["CompletedZonesCount"], out totalFinishedZonesCount);
    }

    public override void Update()
    {

    }

    public override void HandleSceneEvent(SceneEventData sceneEventData)
    {
        if (sceneEventData != null && sceneEventData.id == SceneEventDefs.EVENT_MAKEUP_ZONE_COUNT)
        {
            SceneEventDataMakeUpFinishedZones finishedZonesCountEventData = sceneEventData as SceneEventDataMakeUpFinishedZones;
            if (finishedZonesCountEventData != null)
            {
                // With CompletedZonesCount "4", 4 or more finished zones lock and 3 does not.
                if (finishedZonesCountEventData.finishedZones >= totalFinishedZonesCount)
                {
                    _hasToLock = true;
                }
            }
        }
    }
}
