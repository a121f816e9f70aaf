/// <summary>
/// Builds the lock trigger for a scene by matching sceneId against the dressup, makeup, concert,
/// backstage, fan gear shop and catering definitions, then choosing by triggerMode. EVENT_TRIGGER
/// yields that scene's event-only trigger, whose empty Update means only the matching scene event
/// can lock; MIX_TRIGGER yields its timer subclass, which locks on the same event or when elapsed
/// time reaches triggerTime. Any other mode, or a scene id outside those six, falls back to the
/// plain LockSceneTriggerBase, which locks on time alone. The scene-specific constructors read
/// their custom-data keys immediately, so every one but the concert trigger throws here if its key
/// is missing.
/// </summary>
public static class LockSceneTriggerFactory
{
    public static LockSceneTriggerBase GetLockSceneTrigger(string sceneId, LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (sceneId == ScenesDefinitions.SCENE_DRESSUP)
        {
            return GetLockSceneForDressup(triggerMode, triggerData);
        }

        if (sceneId == ScenesDefinitions.SCENE_MAKEUP)
        {
            return GetLockSceneForMakeUp(triggerMode, triggerData);
        }

        if (sceneId == ScenesDefinitions.SCENE_CONCERT)
        {
            return GetLockSceneForConcert(triggerMode, triggerData);
        }

        if (sceneId == ScenesDefinitions.SCENE_BACKSTAGE)
        {
            return GetLockSceneForBackstage(triggerMode, triggerData);
        }

        if (sceneId == ScenesDefinitions.SCENE_FANGEARSHOP)
        {
            return GetLockSceneForFanGearShop(triggerMode, triggerData);
        }

        if (sceneId == ScenesDefinitions.SCENE_CATERING)
        {
            return GetLockSceneForCatering(triggerMode, triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }

    private static LockSceneTriggerBase GetLockSceneForDressup(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
        {
            return new LockDressupSlot(triggerData);
        }

        if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
        {
            return new LockDressupSlotTimer(triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }

    private static LockSceneTriggerBase GetLockSceneForMakeUp(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
        {
            return new LockMakeUpSlot(triggerData);
        }

        if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
        {
            return new LockMakeUpSlotTimer(triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }

	private static LockSceneTriggerBase GetLockSceneForBackstage(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
	{
		if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
		{
			return new LockBackstageSlot(triggerData);
		}

		if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
		{
			return new LockBackstageTimer(triggerData);
		}

		return new LockSceneTriggerBase(triggerData);
	}

    private static LockSceneTriggerBase GetLockSceneForFanGearShop(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
        {
            return new LockFanGearShopSlot(triggerData);
        }

        if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
        {
            return new LockFanGearShopTimer(triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }

    private static LockSceneTriggerBase GetLockSceneForCatering(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
        {
            return new LockCateringSlot(triggerData);
        }

        if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
        {
            return new LockCateringTimer(triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }

    private static LockSceneTriggerBase GetLockSceneForConcert(LockTriggerModeEnum triggerMode, LockTriggerData triggerData)
    {
        if (triggerMode == LockTriggerModeEnum.EVENT_TRIGGER)
        {
            return new LockConcertSlot(triggerData);
        }

        if (triggerMode == LockTriggerModeEnum.MIX_TRIGGER)
        {
            return new LockConcertSlotTimer(triggerData);
        }

        return new LockSceneTriggerBase(triggerData);
    }
}
