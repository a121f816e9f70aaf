/*
 * Holds a trigger's time limit and custom parameters, kept as the raw array and as an id-to-value
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockTriggerData
{
    public float triggerTime;
    public GenericParameterItem[] customParameters;

    public Dictionary<string, string> customData;

    public LockTriggerData(float triggerTime, GenericParameterItem[] customData)
    {
        this.triggerTime = triggerTime;
        this.customParameters = customData;

        this.customData = new Dictionary<string, string>();
        if (customData != null)
        {
            for (int i = 0; i < customData.Length; ++i)
            {
                // First id wins: for two items with id A valued 1 and 2, the dictionary keeps 1,
                // while customParameters still holds both.
                if (!this.customData.ContainsKey(customData[i].parameterId))
                {
                    this.customData.Add(customData[i].parameterId, customData[i].parameterValue);
                }
            }
        }
    }
}
