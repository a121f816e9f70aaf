/*
 * Pending points are stored in PlayerPrefs as a decimal string. Each add reads the stored total,
 * adds the scene's points from the game config, caps the sum, and saves it at once.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// The user's pending points, persisted and capped at AppDefinitions.MAX_USER_POINTS.
/// </summary>
public class UserDataController
{
    private const string PP_USER_PENDING_POINTS = "USER_PENDING_POINTS";

    public void AddUserPendingPoints(string sceneName)
    {
        int points = SingletonGameObject<GameManager>.Instance.GameConfigManager.GetPointsPerScene(sceneName);
        int total = GetUserPendingPoints() + points;
        // Only the upper bound is enforced. If the cap were 100, a stored 90 plus 20 would save
        // 100.
        if (total > AppDefinitions.MAX_USER_POINTS)
        {
            total = AppDefinitions.MAX_USER_POINTS;
        }

        PersistenceManager.SaveString(PP_USER_PENDING_POINTS, total.ToString());
        Debug.Log(string.Format("[UserDataController] Added {0} pending points for {1}: {2}", points, sceneName, total));
    }

    public int GetUserPendingPoints()
    {
        int points = 0;
        if (PersistenceManager.ExistKey(PP_USER_PENDING_POINTS))
        {
            // A missing key or unparsable text gives 0.
            int.TryParse(PersistenceManager.GetString(PP_USER_PENDING_POINTS), out points);
        }
        return points;
    }
}
