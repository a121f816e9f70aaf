/*
 * Scene that grants pending scene points once and reports objective completions to analytics as
 * garments are applied. Init finds the DressupSetup on the same object if none is assigned, then
 * asks GameConfigManager for the per-scene garment threshold, keeping the inspector default of 5
 * when the manager is missing or returns zero or less. CheckObjectives is fed two counters by its
 * caller: the unique count unlocks the points, and the total count drives the analytics reports.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public class DressupScene : Scene
{
    public DressupSetup dressupSetup;

    bool _addedScenePoints = false;

    /// <summary>
    /// Total garment count at the last analytics report, used as the baseline for the next delta.
    /// </summary>
    int lastTotalObjectivesCounter = 0;

    public int garmentsForScenePoints = 5;

    public override void Init()
    {
        base.Init();

        if (dressupSetup == null)
        {
            dressupSetup = GetComponent<DressupSetup>();
        }

        GetGameConfiguration();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        dressupSetup = null;
    }

    void GetGameConfiguration()
    {
        GameConfigManager gameConfigManager = SingletonGameObject<GameManager>.Instance.GameConfigManager;

        if (gameConfigManager != null)
        {
            int objectsPerScene = gameConfigManager.GetNumberOfObjectsPerScene(sceneName);
            if (objectsPerScene > 0)
            {
                garmentsForScenePoints = objectsPerScene;
            }
            else
            {
                Debug.LogWarning(string.Format("[DressUpScene] CheckObjetives GameConfigManager return {0} - Using {1}", objectsPerScene, garmentsForScenePoints));
            }
        }
        else
        {
            Debug.LogWarning(string.Format("[DressUpScene] CheckObjetives GameConfigManager == NULL Using default value {0}", garmentsForScenePoints));
        }
    }

    public void CheckObjectives(int totalGarmentCounter, int uniqueGarmentCounter)
    {
        // The flag limits the points award to one per scene instance, however far the unique count
        // keeps rising.
        if (!_addedScenePoints && uniqueGarmentCounter >= garmentsForScenePoints)
        {
            Debug.Log("[DressupScene] Added Scene Points");
            GetUserDataController();
            userDataController.AddUserPendingPoints(sceneName);
            _addedScenePoints = true;
        }

        // With a threshold of 5 and a baseline of 0, a total of 7 gives a delta of 7, so one
        // report is sent and the baseline becomes 7; the next report needs a total of 12 or more.
        int delta = totalGarmentCounter - lastTotalObjectivesCounter;

        if ( delta >= garmentsForScenePoints)
        {
            lastTotalObjectivesCounter = totalGarmentCounter;
            AnalyticsManager.GetInstance().TrackObjectiveCompleted();
        }
    }


}
