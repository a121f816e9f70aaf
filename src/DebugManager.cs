using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Debug switches: while activeDebug is on, JsonSource reads its params (e.g. SERVER_ROOT_URL)
/// instead of the built-in values.
/// </summary>
public class DebugManager : SingletonGameObject<DebugManager>
{
    public bool activeDebug;

    public List<DebugParam> debugParams = new List<DebugParam>();

    /// <summary>
    /// The value of the key, or null when it is not set.
    /// </summary>
    public string GetDebugParam(string key)
    {
        DebugParam param = FindDebugParam(key);
        return param != null ? param.value : null;
    }

    public void SetDebugParam(string key, string value)
    {
        DebugParam param = FindDebugParam(key);
        if (param == null)
        {
            param = new DebugParam();
            param.key = key;
            debugParams.Add(param);
        }
        param.value = value;
    }

    private DebugParam FindDebugParam(string key)
    {
        for (int i = 0; i < debugParams.Count; i++)
        {
            if (debugParams[i] != null && debugParams[i].key == key)
            {
                return debugParams[i];
            }
        }
        return null;
    }
}
