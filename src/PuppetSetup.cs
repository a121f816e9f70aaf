/*
 * Dresses a layered sprite puppet. Clothing zones and skin zones map to SpriteRenderers, hair
 * variants are GameObjects, and an Animator plays the idle and target animations. Initialize
 * builds the zone lookups once from the inspector lists, and most entry points call it first.
 * SetupGirl sets the skin material, hides and overrides zones, picks the hair and stores the
 * animation names. SetupGarment checks every zone a garment names and then applies hide, show,
 * override, skin-hide and skin-show steps in that order. SetupWardrobe clears all clothing zones
 * and applies each garment in list order. The skin material kept from the girl is reused whenever
 * a garment re-shows skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Skin areas that garments can hide or show. NONE is -1, so the real zones start at 0.
/// </summary>
public enum PuppetSkinZone
{
    NONE = -1,
    SkinNeck,
    SkinRightHand,
    SkinLeftHand,
    SkinLegs,
}

public enum PuppetType
{
    NONE = -1,
    Puppet = 0,
    Puppet_Fake,
    Puppet_Girl,

    /// <summary>
    /// MAX equals the count of real puppet types, which is 3.
    /// </summary>
    MAX = 3
}

[System.Serializable]
public class PuppetTypeConfig
{
    public PuppetType puppetType;
    public GameObject puppet;
}

/// <summary>
/// Inspector entry binding one skin zone to the renderer that draws it.
/// </summary>
[System.Serializable]
public class PuppetSkinZoneConfig
{
    public PuppetSkinZone zone;
    public SpriteRenderer zoneRenderer;
}

/// <summary>
/// Inspector entry binding one clothing zone to the renderer that draws it.
/// </summary>
[System.Serializable]
public class PuppetZoneConfig
{
    public PuppetZone zone;
    public SpriteRenderer zoneRenderer;
}

public class PuppetSetup : MonoBehaviour
{
    [RedNull]
    public Animator puppetAnimator;

    /// <summary>
    /// Empty until SetupGirl stores a name, and while empty PlayIdleAnim does nothing.
    /// </summary>
    private string animIdleState = string.Empty;

    /// <summary>
    /// Empty until SetupGirl stores a name, and while empty PlayTargetAnim does nothing.
    /// </summary>
    private string animTargetTrigger = string.Empty;

    public List<HairVariantConfig> hairZoneList;

    public List<PuppetSkinZoneConfig> puppetSkinZoneList;

    public List<PuppetZoneConfig> puppetZoneList;

    /// <summary>
    /// Built from puppetZoneList by Initialize. The first entry wins when a zone is listed twice.
    /// </summary>
    Dictionary<PuppetZone, SpriteRenderer> _puppetZones = new Dictionary<PuppetZone, SpriteRenderer>();

    Dictionary<PuppetSkinZone, SpriteRenderer> _puppetSkinZones = new Dictionary<PuppetSkinZone, SpriteRenderer>();

    /// <summary>
    /// Last material given to SetupAllSkinZones with a non-empty skin list. While it is null,
    /// re-shown skins keep whatever material they had.
    /// </summary>
    Material _currentSkinMat;

    bool _initialized = false;

    // Use this for initialization
    public void Start()
    {
        // The other setup methods also call Initialize, so calls that arrive before Start still
        // find the dictionaries filled.
        Initialize();
    }

    void Initialize()
    {
        if (!_initialized)
        {
            //clothes
            for (int i = 0; i < puppetZoneList.Count; i++)
            {
                // Duplicates are logged and skipped. A null renderer is still added, and
                // IsPuppetZoneConfigured later rejects it.
                if (_puppetZones.ContainsKey(puppetZoneList[i].zone))
                {
                    Debug.LogError(string.Format("[PuppetSetup] Duplicated puppetZone {0}", puppetZoneList[i].zone.ToString()));
                    continue;
                }

                _puppetZones.Add(puppetZoneList[i].zone, puppetZoneList[i].zoneRenderer);
            }

            //skin
            for (int i = 0; i < puppetSkinZoneList.Count; i++)
            {
                if (_puppetSkinZones.ContainsKey(puppetSkinZoneList[i].zone))
                {
                    Debug.LogError(string.Format("[PuppetSetup] Duplicated puppetSkinZone {0}", puppetSkinZoneList[i].zone.ToString()));
                    continue;
                }

                _puppetSkinZones.Add(puppetSkinZoneList[i].zone, puppetSkinZoneList[i].zoneRenderer);
            }

            _initialized = true;
        }
    }

    /// <summary>
    /// This method does not call Initialize itself, so before initialization every zone reports as
    /// not configured and nothing changes.
    /// </summary>
    public void SetupSkinZone(PuppetSkinZone zone, Material m, bool activate)
    {
        if (IsPuppetSkinZoneConfigured(zone))
        {
            // Activation only switches a skin on. A hidden zone is never turned off here, and the
            // material is replaced either way, unless no material is given yet.
            if (activate && !_puppetSkinZones[zone].enabled)
            {
                SetRendererActive(_puppetSkinZones[zone], true);
            }

            if (m != null)
            {
                _puppetSkinZones[zone].material = m;
            }
        }
    }

    public void SetupAllSkinZones(Material m, bool activate)
    {
        Initialize();
        if (puppetSkinZoneList != null && puppetSkinZoneList.Count > 0)
        {
            // Stored only when there are skin zones, so an empty list keeps the previous material.
            _currentSkinMat = m;
            for (int i = 0; i < puppetSkinZoneList.Count; i++)
            {
                SetupSkinZone(puppetSkinZoneList[i].zone, m, activate);
            }
        }
    }

    bool IsPuppetSkinZoneConfigured(PuppetSkinZone _zone)
    {
        // Both a missing key and a null renderer count as not configured, and each case logs a
        // warning.
        if (!_puppetSkinZones.ContainsKey(_zone) || _puppetSkinZones[_zone] == null)
        {
            Debug.LogWarning(string.Format("[PuppetSetup] puppetSkinZone {0} is not configured", _zone.ToString()));
            return false;
        }
        return true;
    }

    bool IsPuppetZoneConfigured(PuppetZone _zone)
    {
        if (!_puppetZones.ContainsKey(_zone) || _puppetZones[_zone] == null)
        {
            Debug.LogWarning(string.Format("[PuppetSetup] puppetZone {0} is not configured", _zone.ToString()));
            return false;
        }
        return true;
    }

    public bool ArePuppetAllGirlZonesConfigured(GirlConfigStatic girlConfig)
    {
        Initialize();
        bool check = true;
        for (int i = 0; i < girlConfig.zoneOverrideList.Count; i++)
        {
            // Because && short-circuits, once one zone fails the later zones are not checked and
            // log no warnings.
            check = check && IsPuppetZoneConfigured(girlConfig.zoneOverrideList[i].zone);
        }
        for (int i = 0; i < girlConfig.zoneDeactivateList.Count; i++)
        {
            check = check && IsPuppetZoneConfigured(girlConfig.zoneDeactivateList[i]);
        }
        if (GetHairGameObject(girlConfig.hairVariant) == null)
        {
            Debug.LogWarning(string.Format("[PuppetSetup] HairVariant {0} is not configured", girlConfig.hairVariant.ToString()));
            check = false;
        }
        return check;
    }

    public bool ArePuppetAllZonesConfigured(GarmentConfigStatic garmentConfig)
    {
        Initialize();
        bool check = true;
        for (int i = 0; i < garmentConfig.zoneOverrideList.Count; i++)
        {
            check = check && IsPuppetZoneConfigured(garmentConfig.zoneOverrideList[i].zone);
        }
        for (int i = 0; i < garmentConfig.zoneActivationList.Count; i++)
        {
            // &= always evaluates its right side, so every activation zone is checked and warned
            // about even after a failure. The resulting value is the same as with &&.
            check &= IsPuppetZoneConfigured(garmentConfig.zoneActivationList[i]);
        }
        for (int i = 0; i < garmentConfig.zoneDeactivateList.Count; i++)
        {
            check = check && IsPuppetZoneConfigured(garmentConfig.zoneDeactivateList[i]);
        }

        // When all skins are activated, the skin list is not checked here. SetupAllSkinZones
        // checks each configured skin zone itself.
        if (!garmentConfig.activateAllSkins)
        {
            for (int i = 0; i < garmentConfig.skinActivationList.Count; i++)
            {
                check = check && IsPuppetSkinZoneConfigured(garmentConfig.skinActivationList[i]);
            }
        }

        for (int i = 0; i < garmentConfig.skinDeactivationList.Count; i++)
        {
            check = check && IsPuppetSkinZoneConfigured(garmentConfig.skinDeactivationList[i]);
        }

        return check;
    }

    /// <summary>
    /// Showing a renderer also activates its GameObject if needed. Hiding only disables the
    /// renderer and leaves the GameObject active. A null renderer is ignored.
    /// </summary>
    private void SetRendererActive(SpriteRenderer s, bool active)
    {
        if (s != null)
        {
            if (active && !s.gameObject.activeSelf)
                s.gameObject.SetActive(true);

            s.enabled = active;
        }
    }

    public bool IsPuppetZoneSet(PuppetZone zone)
    {
        if (!IsPuppetZoneConfigured(zone)) return false;

        // A zone counts as set when its renderer holds a sprite, whatever its material or enabled
        // state.
        return _puppetZones[zone].sprite != null;
    }

    /// <summary>
    /// Clears the sprite and material but leaves the renderer's enabled state as it is.
    /// </summary>
    public void CleanPuppetZone(PuppetZone zone)
    {
        if (IsPuppetZoneConfigured(zone))
        {
            _puppetZones[zone].material = null;
            _puppetZones[zone].sprite = null;
        }
    }

    /// <summary>
    /// Walks the inspector list rather than the dictionary, so a duplicated zone is simply cleared
    /// twice.
    /// </summary>
    public void CleanAllPuppetZones()
    {
        for (int i = 0; i < puppetZoneList.Count; i++)
        {
            CleanPuppetZone(puppetZoneList[i].zone);
        }
    }

    public void SetupGarment(GarmentConfigStatic garmentConfig)
    {
        Debug.Log("[PuppetSetup] SetupGarment");

        Initialize();

        // If any named zone is missing, the garment is not applied at all and no animation plays.
        if (ArePuppetAllZonesConfigured(garmentConfig))
        {
            SpriteRenderer zoneRenderer = null;

            // Zone Deactivation
            for (int i = 0; i < garmentConfig.zoneDeactivateList.Count; i++)
            {
                // Hiding runs first, so a zone that a garment both hides and overrides ends up
                // shown.
                zoneRenderer = _puppetZones[garmentConfig.zoneDeactivateList[i]];
                SetRendererActive(zoneRenderer, false);
            }

            // Zone Activation
            for (int i = 0; i < garmentConfig.zoneActivationList.Count; i++)
            {
                zoneRenderer = _puppetZones[garmentConfig.zoneActivationList[i]];
                // Activation only re-shows zones that already hold both a sprite and a material,
                // for example from an earlier garment. Empty zones stay as they are.
                if (zoneRenderer.sprite != null && zoneRenderer.material != null)
                {
                    SetRendererActive(zoneRenderer, true);
                }
            }

            // Zone Override
            for (int i = 0; i < garmentConfig.zoneOverrideList.Count; i++)
            {
                // An override always shows the zone and replaces both its sprite and its material.
                zoneRenderer = _puppetZones[garmentConfig.zoneOverrideList[i].zone];
                SetRendererActive(zoneRenderer, true);
                zoneRenderer.sprite = garmentConfig.zoneOverrideList[i].sprite;
                zoneRenderer.material = garmentConfig.zoneOverrideList[i].material;
            }

            // Deactivate skin
            for (int i = 0; i < garmentConfig.skinDeactivationList.Count; i++)
            {
                // Skin hiding runs before skin showing, so a skin zone present in both lists ends
                // up visible.
                zoneRenderer = _puppetSkinZones[garmentConfig.skinDeactivationList[i]];
                SetRendererActive(zoneRenderer, false);
            }

            // activate skin
            if (garmentConfig.activateAllSkins)
            {
                // Passes the stored material back in, which reassigns it to itself. A null
                // material only toggles visibility.
                SetupAllSkinZones(_currentSkinMat, true);
            }
            else
            {
                for (int i = 0; i < garmentConfig.skinActivationList.Count; i++)
                {
                    SetupSkinZone(garmentConfig.skinActivationList[i], _currentSkinMat, true);
                }
            }

            // Fires the trigger only if SetupGirl has stored a non-empty trigger name.
            PlayTargetAnim();
        }
    }

    public void SetupWardrobe(WardrobeConfigStatic wardrobeConfig)
    {
        Initialize();

        // Clearing empties sprites but does not hide renderers. Garments later in the list
        // overwrite earlier ones where they share a zone.
        CleanAllPuppetZones();

        for (int i = 0; i < wardrobeConfig.garmentList.Count; i++)
        {
            SetupGarment(wardrobeConfig.garmentList[i]);
        }
    }

    public void DeactivatePuppetZone(PuppetZone puppetZone)
    {
        if (IsPuppetZoneConfigured(puppetZone))
        {
            SpriteRenderer zoneRenderer = _puppetZones[puppetZone];
            SetRendererActive(zoneRenderer, false);
        }
    }

    /// <summary>
    /// Returns the first entry for the variant that has a GameObject, or null when there is none.
    /// </summary>
    GameObject GetHairGameObject(HairVariant hairVariant)
    {
        Initialize();
        GameObject returnObject = null;
        for (int i = 0; i < hairZoneList.Count; i++)
        {
            if (hairZoneList[i].hairVariant == hairVariant && hairZoneList[i].gameObject != null)
            {
                returnObject = hairZoneList[i].gameObject;
                break;
            }
        }

        return returnObject;
    }

    void DeactivateAllHairZones()
    {
        for (int i = 0; i < hairZoneList.Count; i++)
        {
            if (hairZoneList[i].gameObject != null)
            {
                hairZoneList[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetupGirl(GirlConfigStatic girlConfig)
    {
        Initialize();

        // A missing skin material only skips the skin step, and the rest of the girl is still
        // applied.
        if (girlConfig.skinMaterial == null)
        {
            Debug.LogWarning(string.Format("[PuppetSetup] girlConfig {0} has skinMaterial == NULL", girlConfig.id));
        }
        else
        {
            // With activate false, only the material changes, and hidden skin zones stay hidden.
            SetupAllSkinZones(girlConfig.skinMaterial, false);
        }


        // If a zone or the hair variant is missing, the zones, hair and animation names are all
        // left untouched.
        if (ArePuppetAllGirlZonesConfigured(girlConfig))
        {
            SpriteRenderer zoneRenderer = null;

            // Deactivate zone
            for (int i = 0; i < girlConfig.zoneDeactivateList.Count; i++)
            {
                zoneRenderer = _puppetZones[girlConfig.zoneDeactivateList[i]];
                SetRendererActive(zoneRenderer, false);
            }

            // Zone Override
            for (int i = 0; i < girlConfig.zoneOverrideList.Count; i++)
            {
                zoneRenderer = _puppetZones[girlConfig.zoneOverrideList[i].zone];
                SetRendererActive(zoneRenderer, true);
                zoneRenderer.sprite = girlConfig.zoneOverrideList[i].sprite;
                zoneRenderer.material = girlConfig.zoneOverrideList[i].material;
            }

            // Hair
            DeactivateAllHairZones();
            // This cannot be null here, because the check above returns false for a hair variant
            // with no GameObject.
            GameObject girlHair = GetHairGameObject(girlConfig.hairVariant);
            girlHair.SetActive(true);
            // Kept for later PlayIdleAnim and PlayTargetAnim calls, and replaced by each new girl.
            animIdleState = girlConfig.animIdle;
            animTargetTrigger = girlConfig.animTargetTrigger;
            PlayIdleAnim();
        }
    }

    /// <summary>
    /// Copies sprite, material and enabled state from otherPuppet into this puppet's renderers. otherPuppet's
    /// dictionary is read directly, so otherPuppet must already be initialized. Zones missing on either side
    /// are skipped.
    /// </summary>
    public void CopyPuppetZones(PuppetSetup otherPuppet)
    {
        Initialize();
        for (int i = 0; i < puppetZoneList.Count; i++)
        {
            // Reads this puppet's own inspector list, so its unbuilt or duplicate entries are
            // handled per list entry.
            if (puppetZoneList[i].zoneRenderer == null)
            {
                Debug.LogWarning(string.Format("[PuppetSetup] {0} is not configured", puppetZoneList[i].zone.ToString()), this.gameObject);
                continue;
            }

            if (!otherPuppet.IsPuppetZoneConfigured(puppetZoneList[i].zone))
            {
                Debug.LogWarning(string.Format("[PuppetSetup] {0} is not configured", puppetZoneList[i].zone.ToString()), otherPuppet.gameObject);
                continue;
            }

            PuppetZone zone = puppetZoneList[i].zone;
            SpriteRenderer zoneRenderer = puppetZoneList[i].zoneRenderer;

            zoneRenderer.sprite = otherPuppet._puppetZones[zone].sprite;
            zoneRenderer.material = otherPuppet._puppetZones[zone].material;

            // The source's enabled flag is mirrored onto the target. Enabling also activates the
            // target's GameObject if it is inactive.
            SetRendererActive(zoneRenderer, otherPuppet._puppetZones[zone].enabled);
        }
    }

    public void PlayIdleAnim()
    {
        if (puppetAnimator == null)
        {
            Debug.LogWarning("[PuppetSetup] Animator == NULL");
            return;
        }

        if (!string.IsNullOrEmpty(animIdleState))
        {
            // Plays the stored state directly on layer 0.
            puppetAnimator.Play(animIdleState, 0);
        }
    }

    public void PlayTargetAnim()
    {
        if (puppetAnimator == null)
        {
            Debug.LogWarning("[PuppetSetup] Animator == NULL");
            return;
        }

        if (!string.IsNullOrEmpty(animTargetTrigger))
        {
            puppetAnimator.SetTrigger(animTargetTrigger);
        }
    }
}
