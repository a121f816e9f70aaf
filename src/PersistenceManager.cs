using UnityEngine;

/// <summary>
/// Key/value persistence over PlayerPrefs; every set is saved at once.
/// </summary>
public static class PersistenceManager
{
    public static bool ExistKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
