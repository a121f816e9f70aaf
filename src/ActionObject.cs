/*
 * Base component for selectable objects: it holds a type value and a link to its manager, and
 * gives empty virtual hooks for select, deselect, reset, show and hide that subclasses fill in.
 */
using UnityEngine;

public class ActionObject : CustomMono 
{
    public ActionObjectType type;
	[RedNull]
	public ActionObjectManager manager;

    protected virtual void OnDestroy()
    {
        manager = null;
    }
	
	protected virtual void Start(){}
	
	public virtual void Select()
	{
		
	}

	public virtual void SetManager(ActionObjectManager manager)
	{
		this.manager = manager;
	}
	
	public virtual void Deselect()
	{
		
	}

	public virtual void Reset()
	{
		
	}
	
    public virtual void hideObject(ActionObjectDrag a)
    {

    }
	
	public virtual void showObject(ActionObjectDrag a)
	{
		
	}



}
