/*
 * Clickable area that removes clothing from chosen puppet zones. On mouse release, if at least one
 * listed zone holds a sprite, every listed zone is cleared and the current scene plays a clear
 * sound. Start marks the component not ready when no PuppetSetup is assigned, and the IsReady
 * check then blocks all clicks. The required BoxCollider2D is what lets the object receive mouse
 * events.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PuppetZoneClear : CustomMono
{
    [RedNull]
    public PuppetSetup puppetSetup;

    public List<PuppetZone> puppetZones;

    void Start()
    {
        if (puppetSetup == null)
        {
            Debug.LogWarning("[PuppetZoneClear] puppetSetup == NULL");
            _ready = false;
            return;
        }        
    }

    void OnMouseUp()
    {
        DeactivateZones();
    }

    protected virtual void DeactivateZones()
    {
        if (IsReady)
        {
            // Nothing is cleared and no sound plays when every listed zone is already empty.
            if (AreZones2ClearSet())
            {
                for (int i = 0; i < puppetZones.Count; i++)
                {
                    puppetSetup.CleanPuppetZone(puppetZones[i]);
                }
                PlaySceneAudio();
            }
        }
    }

    bool AreZones2ClearSet()
    {
        for (int i = 0; i < puppetZones.Count; i++)
        {
            // One zone that is set is enough to allow the clear.
            if (puppetSetup.IsPuppetZoneSet(puppetZones[i]))
            {
                return true;
            }
        }
        return false;
    }

    private void PlaySceneAudio()
    {
        Scene scene = null;
        // Silent when no GameManager exists or it has no current scene.
        if (com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.exists)
        {
            scene = com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.Instance.currentScene;
        }

        if (scene != null)
        {
            scene.PlayAudio("clear_clothes");
        }
    }

}
