/*
 * Pointer-down on this object makes a linked follower track the pointer, and pointer-up sends it
 * back home, raising OnFollow and OnComeback. If autoDisableCollider is set, this object's own 2D
 * collider is switched off while the follower is out and switched on again on release. At Start it
 * can place itself distToCamera units along z from the main camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionObjectDragController : CustomMono, IPointerDownHandler, IPointerUpHandler
{
	[RedNull]
	public ActionObjectDragFollow actionObjectDragFollow;
	private Collider2D collider;


	public bool autoDisableCollider = true;
    public bool autoLocateZFromCamera = true;
    public int distToCamera = 10;

    public event OnFollowDelegate OnFollow;
	public delegate void OnFollowDelegate(ActionObjectDragFollow actionObject);

	public event OnComebackDelegate OnComeback;
	public delegate void OnComebackDelegate(ActionObjectDragFollow actionObject);
	// Use this for initialization
	protected virtual void Start () 
	{
		// A missing collider or follower only logs a warning; later calls check for null and then
		// do nothing.
		collider = GetComponent<Collider2D>();
		if (collider == null) 
		{
			Debug.LogWarning("[ActionZoneDragControl] collider == NULL");
		}
		
		if(actionObjectDragFollow == null)
		{
			Debug.LogWarning("[ActionZoneDragControl] actionObjectDragFollow == NULL");
		}
        if(autoLocateZFromCamera)
        {
            Vector3 position = Camera.main.transform.position;
            // Example: camera at z = -10 and distToCamera 10 puts this object at z = 0, keeping
            // its x and y.
            this.transform.position = new Vector3(transform.position.x,transform.position.y, position.z + distToCamera);
        }

	}

    protected virtual void OnDestroy()
    {
        collider = null;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
	{
		if(_active){

			OnPointerDownHandler(eventData);
		}

	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		if(_active){

			OnPointerUpHandler(eventData);
		}

	}

	public virtual void ActivateActionObjectFollow()
	{

		if(actionObjectDragFollow != null)
		{
			actionObjectDragFollow.follow = true;
			// Clearing comeback stops the follower's LateUpdate return lerp from working against
			// the follow in FixedUpdate.
			actionObjectDragFollow.comeback = false;
			
			// A zero offset makes the follower aim at the pointer's world point itself, not at the
			// spot where it was grabbed.
			actionObjectDragFollow.Offset = Vector3.zero;

			if(OnFollow != null)
			{
				OnFollow(actionObjectDragFollow);
			}
		}
	}

	public virtual void DeactivateActionObjectFollow()
	{

		if(actionObjectDragFollow != null)
		{
			actionObjectDragFollow.follow = false;
			actionObjectDragFollow.comeback = true;
			

			if(OnComeback != null)
			{
				OnComeback(actionObjectDragFollow);
			}
		}
	}

 


	public virtual void SetColliderActive(bool active)
	{
		if(collider != null)
		{
			collider.enabled = active;
		}
	}

	protected virtual void OnPointerDownHandler(PointerEventData eventData)
	{
		ActivateActionObjectFollow();
		
		if(autoDisableCollider)
		{
			SetColliderActive(false);
		}
	}

	protected virtual void OnPointerUpHandler(PointerEventData eventData)
	{
		DeactivateActionObjectFollow();
		
		if(autoDisableCollider)
		{
			SetColliderActive(true);
		}
	}


}
