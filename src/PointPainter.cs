/*
 * Tags a 2D-collider object as a painter or an eraser in Awake, based on its type, and lets
 * callers switch its collider on or off. Subscribers are notified through the two events after
 * each switch.
 */
using UnityEngine;

[RequireComponent(typeof (Collider2D))]
public class PointPainter : MonoBehaviour {
	public PointPainterType type;

	private Collider2D collider;

	public delegate void OnActivateDelegate(PointPainter pointPainter);
	public event OnActivateDelegate OnActivate;
	public delegate void OnDectivateDelegate(PointPainter pointPainter);
	public event OnDectivateDelegate OnDeactivate;

	//--------------------------------------------------
	// Unity functions
	//--------------------------------------------------
	void Awake() {
		collider = GetComponent<Collider2D>();

		// Any other type leaves the tag unchanged.
		if(type == PointPainterType.NORMAL)
			this.tag = Tags.POINT_PAINTER;
		else if(type == PointPainterType.ERASER)
			this.tag = Tags.POINT_ERASER;
	}

	//--------------------------------------------------
	// Public functions
	//--------------------------------------------------
	public void Activate() {
		// The collider is assigned in Awake, so this must not run before Awake has run.
		collider.enabled = true;
		if(OnActivate != null) {
			OnActivate(this);
		}
	}

	public void Dectivate() {
		collider.enabled = false;
		if(OnDeactivate != null) {
			OnDeactivate(this);
		}
	}
}
