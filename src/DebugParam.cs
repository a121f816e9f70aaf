/// <summary>
/// One key and value pair kept in DebugManager.debugParams.
/// </summary>
[System.Serializable]
public class DebugParam
{
    public string key;
    public string value;
}
