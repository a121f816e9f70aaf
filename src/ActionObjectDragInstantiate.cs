using UnityEngine;
using UnityEngine.EventSystems;
public class ActionObjectDragInstantiate : ActionObjectDrag {
    [RedNull]
	public GameObject prefab;

	ActionObjectDragFollow _copy;

	/// <summary>
	/// Spawns a copy at this object's position, already dragging and following, with its home set
	/// here. The prefab must carry ActionObjectDragFollow. This object's own state is not changed.
	/// The pointer's end-drag and mouse-up still come to this object, so they are passed on to the copy.
	/// </summary>
	protected override void OnBeginDragHandler(PointerEventData eventData)
	{
		GameObject go = Instantiate (prefab);
		ActionObjectDragFollow actionobj = _copy = go.GetComponent<ActionObjectDragFollow> ();
        actionobj.InitPosition = _transform.position;
        actionobj.state = ActionObjectDragState.DRAG;
		go.transform.position = _transform.position;
		actionobj.follow = true;
	}

	protected override void OnEndDragHandler(PointerEventData eventData)
	{
		base.OnEndDragHandler(eventData);
		if (_copy != null)
		{
			_copy.OnEndDrag(eventData);
		}
	}

	void OnMouseUp()
	{
		if (_copy != null)
		{
			_copy.OnMouseUp();
		}
	}
}
