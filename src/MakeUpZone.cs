/*
 * Holds a zone's components and, between RunZone and StopZone, the configs that touches paint
 * with. Components forward trigger touches here, and the painter or eraser tag decides whether to
 * paint or clean. While checking is on, completedComponents turns true once every running config
 * is the one its component shows. PaintConfiguration and Clean change the components directly,
 * without touches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A face zone made of components. While running, a painter touching a component paints it whole
/// with the running config for it; an eraser clears it.
/// </summary>
public class MakeUpZone : MonoBehaviour
{
    public string id;
    public MakeUpZoneType type = MakeUpZoneType.Simple;
    public List<MakeUpZoneComponent> components;

    /// <summary>
    /// Recomputed by UpdateCompleted only while checking is active. Initialize, RunZone and Clean
    /// reset it to false.
    /// </summary>
    [Debug]
    public bool completedComponents = false;
    public bool completedComponentsCheckingActive = false;
    public Texture2DCache texture2DDatabase;

    public delegate void OnRunZoneDelegate();
    public event OnRunZoneDelegate OnRunZone;

    /// <summary>
    /// Null while the zone is not running, and touches are ignored then. Completion compares the
    /// items of this list by reference.
    /// </summary>
    private List<MakeUpComponentToolConfig> _runningConfigs;
    private Material _customMaterial;

    public void Initialize()
    {
        // Empty entries are logged and skipped, but a null components list would throw.
        for (int i = 0; i < components.Count; ++i)
        {
            if (components[i] == null)
            {
                Debug.LogWarning("[MakeUpZone] " + id + " has an empty component entry " + i);
                continue;
            }
            components[i].Initialize(this);
        }
        completedComponents = false;
    }

    public void RunZone(List<MakeUpComponentToolConfig> configs, Material customMaterial)
    {
        _runningConfigs = configs;
        _customMaterial = customMaterial;
        // Reset before listeners are notified. Components painted earlier are not rechecked until
        // the next paint or erase.
        completedComponents = false;

        if (OnRunZone != null)
        {
            OnRunZone();
        }
    }

    public void StopZone()
    {
        _runningConfigs = null;
        _customMaterial = null;
    }

    /// <summary>
    /// Uses each config's own material rather than the custom one, and skips unknown ids.
    /// Completion is then checked against the running configs, not against these.
    /// </summary>
    public void PaintConfiguration(List<MakeUpComponentToolConfig> configs)
    {
        for (int i = 0; i < configs.Count; ++i)
        {
            MakeUpZoneComponent component = GetComponentById(configs[i].componentId);
            if (component != null)
            {
                component.Paint(configs[i], null);
            }
        }
        UpdateCompleted();
    }

    public void Clean()
    {
        StopZone();
        for (int i = 0; i < components.Count; ++i)
        {
            if (components[i] != null)
            {
                components[i].Clean();
            }
        }
        completedComponents = false;
    }

    /// <summary>Called by a component when a collider starts touching it.</summary>
    public void OnComponentTouched(MakeUpZoneComponent component, Collider2D other)
    {
        // Not running: neither paint nor erase.
        if (_runningConfigs == null) return;

        if (other.tag == Tags.POINT_PAINTER)
        {
            MakeUpComponentToolConfig config = GetRunningConfig(component.id);
            // A component with no running config is left as it is, and completion is not
            // rechecked.
            if (config == null) return;

            component.Paint(config, _customMaterial);
        }
        else if (other.tag == Tags.POINT_ERASER)
        {
            component.Clean();
        }
        else
        {
            // Other tags change nothing, so completion is not rechecked.
            return;
        }
        UpdateCompleted();
    }

    private void UpdateCompleted()
    {
        // A zone that is not checking or not running keeps its last flag.
        if (!completedComponentsCheckingActive || _runningConfigs == null) return;

        for (int i = 0; i < _runningConfigs.Count; ++i)
        {
            MakeUpZoneComponent component = GetComponentById(_runningConfigs[i].componentId);
            // Compares by reference, so an equal but separate config object does not count. With
            // running configs A and B and only A painted, the loop stops at B and sets the flag to
            // false.
            if (component == null || component.PaintedConfig != _runningConfigs[i])
            {
                completedComponents = false;
                return;
            }
        }
        completedComponents = true;
    }

    private MakeUpComponentToolConfig GetRunningConfig(string componentId)
    {
        for (int i = 0; i < _runningConfigs.Count; ++i)
        {
            // If ids repeat, the first match wins.
            if (_runningConfigs[i].componentId == componentId)
            {
                return _runningConfigs[i];
            }
        }
        return null;
    }

    private MakeUpZoneComponent GetComponentById(string componentId)
    {
        for (int i = 0; i < components.Count; ++i)
        {
            if (components[i] != null && components[i].id == componentId)
            {
                return components[i];
            }
        }
        // An unknown id is logged on every lookup, including each completion check.
        Debug.LogWarning("[MakeUpZone] " + id + " has no component " + componentId);
        return null;
    }
}
