using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one dress-up scroll: builds its items from configs (wardrobes or garments) or takes the
/// items placed under its content (girls, photo), and wires each item's button to select it. A
/// selected wardrobe, girl or photo is handed to the main action zone; garments are dragged.
/// </summary>
public class DressupActionObjectController : ActionObjectManager
{
    /// <summary>
    /// Item asset with ActionObject, Button, Image and WardrobePrefabSetup or GarmentPrefabSetup.
    /// </summary>
    [RedNull]
    public GameObject itemPrefab;

    [RedNull]
    public RectTransform scrollContent;

    [RedNull]
    public InfiniteScrollBase infiniteScroll;

    [RedNull]
    public DressupMainActionZone mainActionZone;

    protected virtual void Start()
    {
        if (scrollContent == null)
        {
            Debug.LogWarning(string.Format("[DressupActionObjectController] {0} scrollContent == NULL", gameObject.name));
            return;
        }

        // Items placed in the scene under the content (the girls scroll) are taken as they are.
        int registered = 0;
        for (int i = 0; i < scrollContent.childCount; i++)
        {
            ActionObject ao = scrollContent.GetChild(i).GetComponent<ActionObject>();
            if (ao != null && !actionObjects.Contains(ao))
            {
                RegisterItem(ao);
                registered++;
            }
        }

        if (registered > 0)
        {
            RefreshScroll();
        }
    }

    public void RebuildWardrobesScroll(List<WardrobeConfigStatic> wardrobes, int defaultIndex)
    {
        ClearItems();
        for (int i = 0; i < wardrobes.Count; i++)
        {
            GameObject item = CreateItem();
            if (item == null)
            {
                return;
            }

            WardrobePrefabSetup setup = item.GetComponent<WardrobePrefabSetup>();
            if (setup == null)
            {
                Debug.LogWarning("[DressupActionObjectController] itemPrefab has no WardrobePrefabSetup");
            }
            else
            {
                setup.Setup(wardrobes[i]);
            }
        }
        RefreshScroll();
        Debug.Log(string.Format("[DressupActionObjectController] Wardrobes: {0}", actionObjects.Count));

        // The default wardrobe is shown selected from the start.
        if (defaultIndex >= 0 && defaultIndex < actionObjects.Count)
        {
            Select(actionObjects[defaultIndex]);
        }
    }

    public void RebuildGarmentsScroll(WardrobeConfigStatic wardrobeConfig)
    {
        if (wardrobeConfig == null)
        {
            Debug.LogWarning("[DressupActionObjectController] wardrobeConfig == NULL");
            return;
        }

        ClearItems();
        for (int i = 0; i < wardrobeConfig.garmentList.Count; i++)
        {
            GameObject item = CreateItem();
            if (item == null)
            {
                return;
            }

            GarmentPrefabSetup setup = item.GetComponent<GarmentPrefabSetup>();
            if (setup == null)
            {
                Debug.LogWarning("[DressupActionObjectController] itemPrefab has no GarmentPrefabSetup");
            }
            else
            {
                setup.Setup(wardrobeConfig.garmentList[i]);
            }
        }
        RefreshScroll();
        Debug.Log(string.Format("[DressupActionObjectController] Garments of {0}: {1}", wardrobeConfig.id, actionObjects.Count));
    }

    /// <summary>
    /// Shows item index as selected without acting on it.
    /// </summary>
    public void SelectActiveWardrobe(int index)
    {
        if (index < 0 || index >= actionObjects.Count)
        {
            Debug.LogWarning(string.Format("[DressupActionObjectController] SelectActiveWardrobe index {0} out of range", index));
            return;
        }

        Select(actionObjects[index]);
    }

    /// <summary>
    /// False while one of its items is being dragged or is gliding back home.
    /// </summary>
    public bool IsIdle()
    {
        for (int i = 0; i < actionObjects.Count; i++)
        {
            ActionObjectDragFollow follower = actionObjects[i] as ActionObjectDragFollow;
            if (follower != null && (follower.dragging || follower.follow || follower.comeback))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A tap on an item: it becomes the selected one, and a wardrobe, girl or photo goes to the main
    /// action zone.
    /// </summary>
    private void OnItemClicked(ActionObject ao)
    {
        if (!_active || ao == null)
        {
            return;
        }

        Select(ao);
        if (ao.type == ActionObjectType.WARDROBE || ao.type == ActionObjectType.GIRL || ao.type == ActionObjectType.PHOTO)
        {
            if (mainActionZone == null)
            {
                Debug.LogWarning("[DressupActionObjectController] mainActionZone == NULL");
                return;
            }
            mainActionZone.DoActionWithActionObject(ao);
        }
    }

    private GameObject CreateItem()
    {
        if (itemPrefab == null || scrollContent == null)
        {
            Debug.LogWarning(string.Format("[DressupActionObjectController] {0} Wrong editor configuration!!", gameObject.name));
            return null;
        }

        GameObject item = Instantiate(itemPrefab);
        item.transform.SetParent(scrollContent, false);

        ActionObject ao = item.GetComponent<ActionObject>();
        if (ao == null)
        {
            Debug.LogWarning("[DressupActionObjectController] itemPrefab has no ActionObject");
        }
        else
        {
            RegisterItem(ao);
        }
        return item;
    }

    private void RegisterItem(ActionObject ao)
    {
        actionObjects.Add(ao);
        ao.SetManager(this);

        Button button = ao.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(delegate { OnItemClicked(ao); });
        }
    }

    /// <summary>
    /// Old items are switched off at once (Destroy only acts at the end of the frame), so the scroll
    /// lays out the new ones only.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < actionObjects.Count; i++)
        {
            if (actionObjects[i] != null)
            {
                actionObjects[i].gameObject.SetActive(false);
                Destroy(actionObjects[i].gameObject);
            }
        }
        actionObjects.Clear();
        currentSelectedAO = null;
        _currentActionObject = null;
    }

    private void RefreshScroll()
    {
        if (infiniteScroll != null)
        {
            infiniteScroll.RefreshList();
        }
    }
}
