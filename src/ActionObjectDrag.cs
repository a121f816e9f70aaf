/*
 * Turns event-system drag callbacks into a state: potential drag, drag, end drag, and back to idle
 * on Reset. Each public callback does nothing while the inherited _active flag is off. Otherwise
 * it forwards to a protected virtual handler for subclasses to override. A drag only begins when
 * the first pointer delta lies along the allowed direction within the directionOffset tolerance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionObjectDrag : ActionObject, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    
    
    
    [HideInInspector]
    public bool dragging
    {
        get
        {
            return state == ActionObjectDragState.DRAG;
        }
    }

    [Range(0F, 90F)]
    public float directionOffset;
    public ActionObjectDragState state;
    public Direction2D direction = Direction2D.ALL;

    public enum ActionObjectDragState
    {
        IDLE,
        POTENTIAL_DRAG,
        DRAG,
        END_DRAG
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if(_active){
            OnInitializePotentialDragHandler(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // If the direction test fails, state stays at POTENTIAL_DRAG; later OnDrag calls do not
        // move it on, since OnDragHandler sets nothing here.
        if(_active && TrigonometryUtils.IsV2InDirection2D(eventData.delta, direction, directionOffset)){
            OnBeginDragHandler(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(_active){
            OnDragHandler(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if(_active){
            OnEndDragHandler(eventData);
        }
    }


    protected virtual void OnInitializePotentialDragHandler(PointerEventData eventData)
    {
        state = ActionObjectDragState.POTENTIAL_DRAG;
    }

    protected virtual void OnBeginDragHandler(PointerEventData eventData)
    {
        state = ActionObjectDragState.DRAG;
    }

    protected virtual void OnDragHandler(PointerEventData eventData)
    {
    }

    protected virtual void OnEndDragHandler(PointerEventData eventData)
    {
        state = ActionObjectDragState.END_DRAG;
    }


    public override void Reset()
    {
        base.Reset();
        // Reset is the only path back to IDLE in this class.
        state = ActionObjectDragState.IDLE;
    }

    public override void hideObject(ActionObjectDrag a)
    {
        
      
    }

     public override void showObject(ActionObjectDrag a)
    {
       
    }

    
}
