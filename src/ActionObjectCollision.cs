/*
 * Runs a dragged follower's action when it enters a zone. When it enters a zone that accepts it,
 * OnCollide is raised and the zone is recorded. A zone that does not require release acts at once;
 * any other zone acts on mouse-up, but only if it is still current then. Leaving a zone clears it
 * only if it is the current one, so an exit from a second, overlapping zone keeps the first.
 */
using UnityEngine;
[RequireComponent(typeof(Collider2D))]
public class ActionObjectCollision : ActionObjectDragFollow
{


    public event OnCollideDelegate OnCollide;
    public delegate void OnCollideDelegate(ActionObjectDragFollow actionObject, ActionZoneCollision zone);
    [Debug]
    public ActionZoneCollision _currentActionZone;

    protected ActionZoneCollision _lastActionZone;

    // Triggered
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        ActionZoneCollision zone = collider.gameObject.GetComponent<ActionZoneCollision>();
        if (zone != null && zone.IsAllowedActionObject(this))
        {
            if (OnCollide != null)
            {
                OnCollide(this, zone);
            }
            OnCollisionEnterHandler(zone);
        }
    }


    public override void OnMouseUp()
    {
        // Saved before the release branch clears the current zone, so the zone just used is still
        // known afterwards.
        _lastActionZone = _currentActionZone;
        if (_currentActionZone != null && _currentActionZone.releaseRequired)
        {
            DoAction();
            _currentActionZone.DoActionWithActionObject(this);
            _currentActionZone = null;
        }
        // The base release (END_DRAG, comeback and OnRelease) runs after the zone's action, not
        // before it.
        base.OnMouseUp();
    }


    protected virtual void OnCollisionEnterHandler(ActionZoneCollision zone)
    {
        _currentActionZone = zone;
        if (!_currentActionZone.releaseRequired)
        {
            DoAction();
            _currentActionZone.DoActionWithActionObject(this);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D collider)
    {
        ActionZoneCollision zone = collider.gameObject.GetComponent<ActionZoneCollision>();
        if(zone != null && zone.IsAllowedActionObject(this))
        {
            OnCollisionExitHandler(zone);
        }
    }

    protected virtual void OnCollisionExitHandler(ActionZoneCollision zone)
    {
        // Exiting a different zone while still inside the current one leaves the current zone set.
        if (_currentActionZone == zone)
        {
            _currentActionZone = null;
        }
    }

    protected virtual void DoAction()
    {
    }

}
