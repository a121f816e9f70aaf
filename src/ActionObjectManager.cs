/*
 * Keeps a list of action objects and selects one at a time: Select calls Select on the chosen
 * entry and Deselect on every other entry, then stores it as current. Lookup by id reads each
 * entry's DataBase component, and Reset affects only the current object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionObjectManager : CustomMono
{
    [Debug]
    public List<ActionObject> actionObjects = new List<ActionObject>();

    public ActionObject currentSelectedAO;

    protected ActionObject _currentActionObject;

    protected bool _initialized;

    protected virtual void Initialize()
    {

    }

    protected virtual void OnDestroy()
    {
        actionObjects.Clear();
        _currentActionObject = null;

    }
    
    public virtual void Select(ActionObject ob)
    {

        // An object not in the list changes nothing, so the previous selection stays.
        if (actionObjects != null && actionObjects.Contains(ob))
        {
            for (int i = 0; i < actionObjects.Count; i++)
            {
				if(actionObjects[i] == ob)
				{
					
	                actionObjects[i].Select();
	                currentSelectedAO = ob;
	                _currentActionObject = ob;
				}
				else
				{
					actionObjects[i].Deselect();
				}
            }
        }

    }

    public virtual void SetActive(bool active)
    {
        _active = active;
    }


    public ActionObject FindActioObject(string id)
    {
        ActionObject ao = null;
        if (actionObjects != null)
        {
            DataBase data;
            for (int i = 0; i < actionObjects.Count; i++)
            {
                data = actionObjects[i].GetComponent<DataBase>();

                // Returns the first match, or null when there is no match or the list is empty.
                if (data != null && data.id == id)
                {
                    ao = actionObjects[i];
                    break;
                }
            }

        }

        return ao;

    }

    public virtual void Reset()
    {
        if(_currentActionObject != null)
        {
            _currentActionObject.Reset();
        }
    }
}
