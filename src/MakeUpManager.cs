/*
 * Maps configuration ids to makeup zones and their tool lists, then drives which zone runs.
 * Initialize, called from Awake, builds two dictionaries keyed by componetConfigId from
 * zonesConfiguration and initializes each zone with the shared texture cache. It then paints the
 * default configurations and applies currentComponentConfigId, or the first id found.
 * ApplyComponentConfiguration runs one zone, stops the others in zones and remembers the id and
 * material, so Reset can clean every zone, repaint the defaults and apply it again. When
 * checkIfCompletedCurrentActiveZone is set, Update polls the active zone and raises OnCompleted
 * once per activation.
 */
using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////
// MakeUpComponentsConfiguration
/////////////////////////////////////////////////////////

[System.Serializable]
public class MakeUpComponentsConfiguration
{
    public string componetConfigId;
    public List<MakeUpComponentToolConfig> componentsConfig;

    /// <summary>
    /// The copy gets a new list, so adding or removing entries on it leaves the original list
    /// alone; the entries themselves are added as they are. A null list stays null in the copy.
    /// </summary>
    public MakeUpComponentsConfiguration Clone()
    {
        MakeUpComponentsConfiguration copy = new MakeUpComponentsConfiguration();

        //////////////////////////
        copy.componetConfigId = componetConfigId;

        //////////////////////////
        if (componentsConfig != null)
        {
            copy.componentsConfig = new List<MakeUpComponentToolConfig>();
            for (int i = 0; i < componentsConfig.Count; ++i)
            {
                copy.componentsConfig.Add(componentsConfig[i]);
            }
        }
        
        /////////////////
        return copy;
    }
}

/////////////////////////////////////////////////////////
// MakeUpManager
/////////////////////////////////////////////////////////

public class MakeUpManager : MonoBehaviour
{
    public List<MakeUpZoneConfiguration> zonesConfiguration;
    public string currentComponentConfigId;
    public List<string> defaultComponentsConfigId;
    /// <summary>
    /// Read once in Initialize to turn on completion tracking in each zone, and each frame to
    /// decide whether Update polls the active zone.
    /// </summary>
    public bool checkIfCompletedCurrentActiveZone = false;
    public Texture2DCache texture2DDatabase;

    /////////////////////////////////////
    [DebugAttribute]
    public bool currentActiveZoneCompleted = false;

    /////////////////////////////////////
    private Dictionary<string, MakeUpZone> zonesByComponentDict = new Dictionary<string, MakeUpZone>();
    /// <summary>
    /// Both dictionaries share the same keys: for an id, one gives the zone that owns it and the
    /// other gives the configuration holding its tool list.
    /// </summary>
    private Dictionary<string, MakeUpComponentsConfiguration> componentsByComponentConfigIdDict = new Dictionary<string, MakeUpComponentsConfiguration>();

    //////////////////////////
    // [DEBUG]
    [DebugAttribute]
    public List<MakeUpZone> zones;

    //////////////////
    private MakeUpZone currentActiveZone;

    //////////////////
    private string lastComponentConfigIdApplied;
    /// <summary>
    /// Kept together with lastComponentConfigIdApplied so Reset can apply the same configuration
    /// again with the same custom material.
    /// </summary>
    private Material lastMaterialApplied;

    //////////////////
    public delegate void OnCompletedDelegate(string zoneId);
    public event OnCompletedDelegate OnCompleted;

    //////////////////
    private bool ready = false;

    //////////////////////////
    void Awake()
    {
        Initialize();
    }

    //////////////////////////
    void Update()
    {
        if (checkIfCompletedCurrentActiveZone)
        {
            UpdateCurrentActiveZoneCompletedCkecking();
        }
    }

    //////////////////////////////////////
    private void Initialize()
    {
        // With no zones there is nothing to map or paint, and ready stays false, so Reset also
        // does nothing.
        if (zonesConfiguration == null || zonesConfiguration.Count == 0) return;

        //////////////////////
        if (texture2DDatabase == null)
        {
            texture2DDatabase = GetComponent<Texture2DCache>();
        }

        zonesByComponentDict.Clear();
        componentsByComponentConfigIdDict.Clear();
        for (var i = 0; i < zonesConfiguration.Count; ++i)
        {
            MakeUpZoneConfiguration zoneConfiguration = zonesConfiguration[i];
            List<MakeUpComponentsConfiguration> zoneComponentsConfigs = zoneConfiguration.zoneComponentsConfig;
            if (zoneComponentsConfigs != null && zoneComponentsConfigs.Count > 0)
            {
                for (var j = 0; j < zoneComponentsConfigs.Count; ++j)
                {
                    MakeUpComponentsConfiguration zoneComponentsConfig = zoneComponentsConfigs[j];
                    string componentConfigId = zoneComponentsConfig.componetConfigId;
                    // Dictionary.Add throws on a repeated or null key, so every componetConfigId
                    // must be non-null and unique across all zones.
                    zonesByComponentDict.Add(componentConfigId, zoneConfiguration.zone);
                    componentsByComponentConfigIdDict.Add(componentConfigId, zoneComponentsConfig);
                }
            }

            zoneConfiguration.zone.completedComponentsCheckingActive = checkIfCompletedCurrentActiveZone;

            ////////////////////////
            // DEBUG
            zones.Add(zoneConfiguration.zone);

            //////////////////
            zoneConfiguration.zone.texture2DDatabase = texture2DDatabase;
            zoneConfiguration.zone.Initialize();
        }

        //////////////////////////
        // PAINT DEFAULT COMPONENTS
        if (defaultComponentsConfigId != null)
        {
            // Default configurations are only painted through PaintComponentConfiguration; they
            // don't make a zone active and don't stop the other zones.
            for (var i = 0; i < defaultComponentsConfigId.Count; ++i)
            {
                string componentConfigId = defaultComponentsConfigId[i];
                PaintComponentConfiguration(componentConfigId);
            }
        }

        //////////////////////////
        // APPLY FIRST OR SETTED
        if (string.IsNullOrEmpty(currentComponentConfigId))
        {
            // Falls back to the first non-empty id in zonesConfiguration order; it stays null when
            // no zone lists one, and then nothing is applied.
            currentComponentConfigId = GetFirstComponentsConfigId();
        }

        if (!string.IsNullOrEmpty(currentComponentConfigId))
        {
            ApplyComponentConfiguration(currentComponentConfigId);
        }

        ready = true;
    }

    //////////////////////////
    private string GetFirstComponentsConfigId()
    {
        // Scans zones in list order, and configurations in order within each zone; if the first
        // zone's configurations have ids "" and "lips", "lips" is returned.
        if (zonesConfiguration == null) return null;

        for (var i = 0; i < zonesConfiguration.Count; ++i)
        {
            MakeUpZoneConfiguration zoneConfiguration = zonesConfiguration[i];
            if (zoneConfiguration.zoneComponentsConfig != null)
            {
                for (var j = 0; j < zoneConfiguration.zoneComponentsConfig.Count; ++j)
                {
                    MakeUpComponentsConfiguration zoneComponentsConfig = zoneConfiguration.zoneComponentsConfig[j];
                    if (!string.IsNullOrEmpty(zoneComponentsConfig.componetConfigId))
                    {
                        return zoneComponentsConfig.componetConfigId;
                    }
                }
            }
        }

        return null;
    }


    //////////////////////////
    public MakeUpZone ApplyComponentConfiguration(string componentConfigId, Material customMaterial = null)
    {
        // Both the owning zone and the configuration must be found; if either is missing, no zone
        // is run or stopped and null is returned. TryGetValue throws on a null id.
        MakeUpZone zone = null;
        MakeUpComponentsConfiguration componentsConfig;
        if (zonesByComponentDict.TryGetValue(componentConfigId, out zone) == true &&
            componentsByComponentConfigIdDict.TryGetValue(componentConfigId, out componentsConfig) == true)
        {
            List<MakeUpComponentToolConfig> componentsConfigList = componentsConfig.componentsConfig;
            if (componentsConfigList != null)
            {
                // Only when the tool list exists does the zone run and become the active one, with
                // the id and material recorded for Reset.
                zone.RunZone(componentsConfigList, customMaterial);

                currentActiveZone = zone;
                lastComponentConfigIdApplied = componentConfigId;
                lastMaterialApplied = customMaterial;
            }

            if (zones != null)
            {
                for (var i = 0; i < zones.Count; ++i)
                {
                    MakeUpZone zoneGroup = zones[i];
                    // Every other zone is stopped even when the tool list was null, so the
                    // looked-up zone is the only one left unstopped.
                    if (zone != zoneGroup)
                    {
                        zoneGroup.StopZone();
                    }
                }
            }
        }

        // Cleared even after a failed lookup, so completion is checked again from scratch.
        currentActiveZoneCompleted = false;
        
        return zone;
    }

    //////////////////////////
    public void PaintComponentConfiguration(string componentConfigId)
    {
        // Paints the configuration's tools into its zone without making that zone active or
        // stopping the others; unknown ids are ignored.
        MakeUpZone zone = null;
        MakeUpComponentsConfiguration componentsConfig;
        if (zonesByComponentDict.TryGetValue(componentConfigId, out zone) == true &&
            componentsByComponentConfigIdDict.TryGetValue(componentConfigId, out componentsConfig) == true)
        {   
            List<MakeUpComponentToolConfig> componentsConfigList = componentsConfig.componentsConfig;
            if (componentsConfigList != null)
            {
                zone.PaintConfiguration(componentsConfigList);
            }
        }

    }

    //////////////////////////
    public void Reset()
    {
        if (!ready || zonesConfiguration == null || zonesConfiguration.Count == 0) return;

        ////////////////////
        if (zones != null)
        {
            for (var i = 0; i < zones.Count; ++i)
            {
                MakeUpZone zoneGroup = zones[i];
                // Cleans every zone, then repaints the defaults in the same order Initialize used.
                zoneGroup.Clean();
            }
        }

        //////////////////////////
        if (defaultComponentsConfigId != null)
        {
            for (var i = 0; i < defaultComponentsConfigId.Count; ++i)
            {
                string componentConfigId = defaultComponentsConfigId[i];
                PaintComponentConfiguration(componentConfigId);
            }
        }

        //////////////////////////
        if (!string.IsNullOrEmpty(lastComponentConfigIdApplied))
        {
            MakeUpZone currentZone = GetMakeUpZoneByComponetConfigId(lastComponentConfigIdApplied);
            // Only a zone of type Simple gets its last configuration applied again; other zone
            // types are left cleaned and painted with the defaults.
            if (currentZone != null && currentZone.type == MakeUpZoneType.Simple)
            {
                ApplyComponentConfiguration(lastComponentConfigIdApplied, lastMaterialApplied);
            }
        }

        ////////////////////
        currentActiveZoneCompleted = false;
    }

    //////////////////////////
    private void UpdateCurrentActiveZoneCompletedCkecking()
    {
        // There is nothing to check without an active zone, and once completion is latched the
        // event is not raised again until the next apply or Reset.
        if (currentActiveZone == null || currentActiveZoneCompleted == true) return;

        if (currentActiveZone.completedComponents == true)
        {
            currentActiveZoneCompleted = true;

            ///////////////////
            if (OnCompleted != null)
            {
                OnCompleted(currentActiveZone.id);
            }
        }

    }

    //////////////////////////
    private MakeUpZone GetMakeUpZoneByComponetConfigId(string componentConfigId)
    {
        MakeUpZone zone = null;
        zonesByComponentDict.TryGetValue(componentConfigId, out zone);

        return zone;
    }

}
