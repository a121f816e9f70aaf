/*
 * Fills a garment button prefab from a GarmentConfigStatic. It sets the image sprite, copies the
 * id and purchase fields into the data component, stores the config itself, and sets the action
 * object's type from it. It only logs a warning, and changes nothing, if any of the three
 * references is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarmentPrefabSetup : CustomMono
{
    [RedNull]
    public Image image;

    [RedNull]
    public DataToolConfigStatic data;

    [RedNull]
    public ActionObject actionObject;

    public void Setup(GarmentConfigStatic config)
    {
        if (image == null || data == null || actionObject == null)
        {
            Debug.LogWarning("[GarmentPrefabSetup] Wrong editor configuration!!");
            return;
        }

        image.sprite = config.sprite;
        data.id = config.id;
        data.purchaseId = config.purchaseId;
        data.purchasePopupId = config.purchasePopupId;
        data.toolConfigStatic = config;
        // Read back from the config just stored, so this equals config.actionObjectType.
        actionObject.type = data.toolConfigStatic.actionObjectType;
    }
}
