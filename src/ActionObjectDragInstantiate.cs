using UnityEngine;
using UnityEngine.EventSystems;
public class ActionObjectDragInstantiate : ActionObjectDrag {
    [RedNull]
	public GameObject prefab;

	/// <summary>
	/// Spawns a copy at this object's position, already dragging and following, with its home set
	/// here. The prefab must carry ActionObjectDragFollow. This object's own state is not changed.
	/// </summary>
	protected override void OnBeginDragHandler(PointerEventData eventData)
	{
		GameObject go = Instantiate (prefab);
		ActionObjectDragFollow actionobj = go.GetComponent<ActionObjectDragFollow> ();
        actionobj.InitPosition = _transform.position;
        actionobj.state = ActionObjectDragState.DRAG;
		go.transform.position = _transform.position;
		actionobj.follow = true;
	}
}
