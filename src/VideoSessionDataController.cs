/*
 * Keeps a per-id integer counter in memory and persists the whole map as JSON under one
 * PersistenceManager key. Each public method loads the stored map on first use; every set rewrites
 * the full JSON, and add is a read followed by a set.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public static class VideoSessionDataController
{
    private const string PP_VIDEO_SESSIONS_DATA = "USER_VIDEO_SESSIONS";
    private static Dictionary<string, int> videoSessionData = new Dictionary<string, int>();

    private static bool _loaded = false;

    #region PUBLIC_METHODS

    public static int GetUserVideoSessionCount(string id)
    {
        if (!_loaded)
        {
            LoadVideoSessionsData();
        }

        if (!videoSessionData.ContainsKey(id))
        {
            Debug.Log(string.Format("[VideoSessionDataController] Get {0} - 0", id));
            return 0;
        }

        Debug.Log(string.Format("[VideoSessionDataController] Get {0} - {1}", id, videoSessionData[id].ToString()));
        return videoSessionData[id];
    }

    public static void SetUserVideoSessionCount(string id, int value)
    {
        if (!_loaded)
        {
            LoadVideoSessionsData();
        }

        Debug.Log(string.Format("[VideoSessionDataController] Save {0} - {1}", id, value.ToString()));

        videoSessionData[id] = value;
        SaveVideoSessionsData();
    }

    public static void AddUserVideoSessionCount(string id, int value)
    {
        if (!_loaded)
        {
            LoadVideoSessionsData();
        }

        // Reads through the getter so a missing id counts as 0; e.g. no entry plus value 2 stores
        // 2, and an entry of 3 plus -1 stores 2.
        int currentValue = GetUserVideoSessionCount(id);
        SetUserVideoSessionCount(id, currentValue + value);
    }

    #endregion

    #region PRIVATE_METHODS

    private static void LoadVideoSessionsData()
    {
        if (PersistenceManager.ExistKey(PP_VIDEO_SESSIONS_DATA))
        {
            string data = PersistenceManager.GetString(PP_VIDEO_SESSIONS_DATA);
            // Replaces the in-memory map wholesale, which is why every public method loads before
            // touching it; with no saved key the initial empty dictionary is kept.
            videoSessionData = JsonMapper.ToObject<Dictionary<string, int>>(data);
        }

        _loaded = true;
    }

    private static void SaveVideoSessionsData()
    {
        if (videoSessionData == null)
        {
            return;
        }

        string data = JsonMapper.ToJson(videoSessionData);
        PersistenceManager.SaveString(PP_VIDEO_SESSIONS_DATA, data);
    }
    #endregion

}
