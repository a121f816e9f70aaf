/*
 * Init must run before any count can happen: it finds the MakeUpManager and subscribes to
 * OnCompleted, and OnDestroy unsubscribes. Each completion adds one to the count and passes the
 * new total in a scene event.
 */
using UnityEngine;

/// <summary>
/// The make-up scene: counts the zones MakeUpManager reports completed and sends the count to
/// HandleSceneEvent (LockMakeUpSlot listens for it).
/// </summary>
public class MakeUpScene : Scene
{
    [RedNull]
    public MakeUpManager makeUpManager;

    /// <summary>
    /// Each OnCompleted call adds one, whatever the zone id, so this counts reports and not
    /// distinct zones.
    /// </summary>
    private int _finishedZones = 0;

    public override void Init()
    {
        base.Init();

        if (makeUpManager == null)
        {
            // Falls back to a MakeUpManager on the same object when none is assigned.
            makeUpManager = GetComponent<MakeUpManager>();
        }

        if (makeUpManager != null)
        {
            makeUpManager.OnCompleted += OnZoneCompleted;
        }
        else
        {
            Debug.LogWarning("[MakeUpScene] No MakeUpManager");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (makeUpManager != null)
        {
            // Unsubscribing stops the manager from calling back into a destroyed scene.
            makeUpManager.OnCompleted -= OnZoneCompleted;
        }
    }

    private void OnZoneCompleted(string zoneId)
    {
        _finishedZones++;
        Debug.Log("[MakeUpScene] Zone " + zoneId + " completed, " + _finishedZones + " finished");
        HandleSceneEvent(new SceneEventDataMakeUpFinishedZones(_finishedZones));
    }
}
