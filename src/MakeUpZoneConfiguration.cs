using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zone and the component configs MakeUpManager can apply to it.
/// </summary>
[Serializable]
public class MakeUpZoneConfiguration
{
    [RedNull]
    public MakeUpZone zone;
    public List<MakeUpComponentsConfiguration> zoneComponentsConfig;
}
