using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zone that dragged ActionObjectCollision objects act on when their collider enters its trigger
/// collider, or on release inside it when releaseRequired is set.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class ActionZoneCollision : ActionZone
{
    public bool releaseRequired = false;

    /// <summary>
    /// Only objects of these types act on this zone. An empty list allows none.
    /// </summary>
    public List<ActionObjectType> allowedActionObjectTypes = new List<ActionObjectType>();

    public virtual void Start()
    {
        Collider2D zoneCollider = GetComponent<Collider2D>();
        if (zoneCollider == null)
        {
            Debug.LogWarning(string.Format("[ActionZoneCollision] {0} has no Collider2D", gameObject.name));
        }
        else if (!zoneCollider.isTrigger)
        {
            Debug.LogWarning(string.Format("[ActionZoneCollision] {0} collider is not a trigger", gameObject.name));
        }
    }

    public bool IsAllowedActionObject(ActionObject actionObject)
    {
        return actionObject != null && allowedActionObjectTypes.Contains(actionObject.type);
    }
}
