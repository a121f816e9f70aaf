/*
 * Drop target for dragged tool objects. It reads the object's DataToolConfigStatic, keeps only
 * garment configs, and hands them to the scene's main action zone, then plays particles if any are
 * set. Start resolves the main zone by searching the scene when it is not assigned, and the zone
 * deactivates itself if none exists. Particles are optional and are looked up on the same object
 * when left empty.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public class GarmentActionZone : ActionZoneCollision
{
    [RedNull]
    public DressupMainActionZone mainActionZone;

    [RedNull]
    public ParticlesController particles;

    public override void Start()
    {
        base.Start();

        if (mainActionZone == null)
        {
            mainActionZone = FindObjectOfType<DressupMainActionZone>();
            if (mainActionZone == null)
            {
                Debug.LogWarning("[GarmentActionZone] Start no DressUpMainActionZone in Scene");
                // With no main zone there is nothing to hand garments to, so the whole object is
                // switched off.
                gameObject.SetActive(false);
                return;
            }
            else
            {
                Debug.LogWarning("[GarmentActionZone] DressUpMainActionZone found using GameObject.FindObjectOfType");
            }
        }

        if (gameObject.activeSelf)
        {
            if (particles == null)
            {
                particles = GetComponent<ParticlesController>();
            }
        }
    }

    public override void DoActionWithActionObject(ActionObject actionObject)
    {
        // Obtenemos el data del objecto que puede ser del tipo Tool
        DataToolConfigStatic data = actionObject.GetComponent<DataToolConfigStatic>();
        if (data == null)
        {
            Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no data", actionObject.gameObject.name));
            return;
        }

        // The as-cast yields null for any tool config that is not a garment, for example a
        // wardrobe, so those objects are ignored with a warning.
        GarmentConfigStatic garmentConfig = data.toolConfigStatic as GarmentConfigStatic;
        if (garmentConfig == null)
        {
            Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no Wardrobe valid data", actionObject.gameObject.name));
            return;
        }

        mainActionZone.SetupGarment(garmentConfig);

        if (particles != null)
        {
            particles.Play();
        }
    }
}
