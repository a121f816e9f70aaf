/*
 * Makes an object follow the pointer while it is dragged and glide back to where the drag began
 * once it is released. A drag starts only from POTENTIAL_DRAG: it stores the start position and
 * the offset from the pointer's world point. FixedUpdate then lerps toward the pointer plus that
 * offset while follow is set. Releasing from DRAG, by end-drag or mouse-up, switches follow to
 * comeback, and LateUpdate lerps home until within dragReachTargetTolerance. Reset then snaps the
 * object exactly home and clears both flags.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class ActionObjectDragFollow : ActionObjectDrag
{

    [Debug]
    public bool follow;

    Vector3 _offset;
    Vector3 target;
    
    public Vector3 _initPosition;

    [Debug]
    public bool comeback;

    public float dragReachTargetTolerance = 2F;
    
    public Vector3 Offset
    {
        get
        {
            return _offset;
        }
        set
        {
            // z is dropped so the offset never shifts the object in depth.
            _offset = new Vector3(value.x, value.y, 0F);
        }
    }

    public Vector3 InitPosition
    {
        get
        {
            return _initPosition;
        }
        set
        {
            _initPosition = value;
        }
    }


    [Range(1F, 99F)]
    public float damping = 1F;

    public event OnTargetReachedDelegate OnTargetReached;
    public event OnBeginDragDelegate OnBeginDrag;
    public event OnReleaseDelegate OnRelease;
    public event OnFinishComebackDelegate OnFinishComeback;
    public event OnResetDelegate OnReset;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        target = Vector3.zero;

        if (follow)
        {
            // Handles an object that starts with follow already set: no drag event reached it, so
            // the offset comes from the current mouse position.
            _offset = _transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0F));
            _offset.z = 0F;

            if (OnBeginDrag != null)
            {
                OnBeginDrag(this);
            }
        }

    }

    protected override void OnBeginDragHandler(PointerEventData eventData)
    {

        // A drag that did not pass through the potential-drag step is ignored.
        if (state == ActionObjectDragState.POTENTIAL_DRAG)
        {
            follow = true;

            _initPosition = _transform.position;

            _offset = _transform.position - Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0F));
            _offset.z = 0F;

            state = ActionObjectDragState.DRAG;

            
            if (OnBeginDrag != null)
            {
                OnBeginDrag(this);
            }

        }
    }


    public virtual void OnMouseUp()
    {
        if (state == ActionObjectDragState.DRAG)
        {
            state = ActionObjectDragState.END_DRAG;

            follow = false;
            comeback = true;

            if (OnRelease != null)
            {
                OnRelease(this);
            }

        }
    }

    protected override void OnEndDragHandler(PointerEventData eventData)
    {
        if (state == ActionObjectDragState.DRAG)
        {
            state = ActionObjectDragState.END_DRAG;

            follow = false;
            comeback = true;

            if (OnRelease != null)
            {
                OnRelease(this);
            }

        }
    }

    protected virtual void FixedUpdate()
    {
        if (_active && follow)
        {
            target = Camera.main.ScreenToWorldPoint(Input.mousePosition) + _offset;
            // z is kept from the object, so following only moves it in x and y.
            target.z = _transform.position.z;

            // Each step covers a fraction of the remaining gap: deltaTime 0.02 with damping 10
            // moves 20% of the way, so higher damping follows faster.
            _transform.position = Vector3.Lerp(_transform.position, target, Time.deltaTime * damping);

            // OnTargetReached fires on every fixed step while within tolerance, not just once.
            if (TrigonometryUtils.IsV3AproxV3(_transform.position, target, dragReachTargetTolerance))
            {
                if (OnTargetReached != null)
                {
                    OnTargetReached(this);
                }
            }

        }
    }
    

    public delegate void OnTargetReachedDelegate(ActionObjectDragFollow actionObject);
	public delegate void OnBeginDragDelegate(ActionObjectDragFollow actionObject);
    public delegate void OnReleaseDelegate(ActionObjectDragFollow actionObject);
    public delegate void OnFinishComebackDelegate(ActionObjectDragFollow actionObject);
    public delegate void OnResetDelegate(ActionObjectDragFollow actionObject);

    protected virtual void LateUpdate()
    {
        if (_active && comeback)
        {
            _transform.position = Vector3.Lerp(_transform.position, _initPosition, Time.deltaTime * damping);
            // Inside tolerance, ComebackFinished resets, which snaps the object to _initPosition
            // and clears comeback, so this fires once per return.
            if (TrigonometryUtils.IsV3AproxV3(_transform.position, _initPosition, dragReachTargetTolerance))
            {
                ComebackFinished();
                if (OnFinishComeback != null)
                {
                    OnFinishComeback(this);
                }
            }
        }
    }


    public virtual void ComebackFinished()
    {
		Reset();
    }

    public override void Reset()
    {
        // Only an object that is dragging, following or coming back returns to IDLE and snaps
        // home; in every case the flags are cleared and OnReset fires.
        if (dragging || follow || comeback)
        {
            base.Reset();
            _transform.position = _initPosition;
        }

        comeback = false;
        follow = false;

        if (OnReset != null)
        {
            OnReset(this);
        }
    }

}
