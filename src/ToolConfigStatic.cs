/*
 * ScriptableObject assets describing tools. The base type holds an id, purchase ids, an action
 * object type, a sprite and a material. The garment type adds the zones and skins that
 * PuppetSetup.SetupGarment overrides, shows and hides. The girl type adds a skin material, a hair
 * variant, animation names and its own zone overrides and hides, which SetupGirl applies.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GarmentConfigStatic : ToolConfigStatic
{
    /// <summary>
    /// When true, skinActivationList is ignored and every configured skin zone is shown with the
    /// current skin material.
    /// </summary>
    public bool activateAllSkins = false;

    public List<GarmentZoneConfig> zoneOverrideList = new List<GarmentZoneConfig>();

    /// <summary>
    /// Zones listed here are only re-shown if they already hold a sprite and a material.
    /// </summary>
    public List<PuppetZone> zoneActivationList = new List<PuppetZone>();

    public List<PuppetZone> zoneDeactivateList = new List<PuppetZone>();

    /// <summary>
    /// Skin zones shown with the current skin material, used only when activateAllSkins is false.
    /// </summary>
    public List<PuppetSkinZone> skinActivationList = new List<PuppetSkinZone>();

    public List<PuppetSkinZone> skinDeactivationList = new List<PuppetSkinZone>();
}

[System.Serializable]
public class GirlConfigStatic : ToolConfigStatic
{
    public Material skinMaterial;

    public HairVariant hairVariant;

    public string animIdle;

    /// <summary>
    /// Trigger name fired by PlayTargetAnim after each garment is applied.
    /// </summary>
    public string animTargetTrigger;

    public List<GirlZoneConfig> zoneOverrideList;

    public List<PuppetZone> zoneDeactivateList;
}

public class ToolConfigStatic : UnityEngine.ScriptableObject
{
    public string id;

    public PurchaseDefs purchaseId;

    public PurchasePopupDefs purchasePopupId;

    public ActionObjectType actionObjectType;

    public Sprite sprite;

    public Material material;
}
