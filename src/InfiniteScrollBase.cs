using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll whose elements are the active children of its content. RefreshList re-reads them and
/// lays them out; subclasses place them in RepositionScrollElements.
/// </summary>
public class InfiniteScrollBase : CustomMono
{
    [RedNull]
    public RectTransform content;

    public bool horizontal = true;

    public float padding = 0F;

    protected List<RectTransform> _rectTransformList = new List<RectTransform>();

    /// <summary>
    /// First and last element index the scroll can show.
    /// </summary>
    protected int _minPivot;
    protected int _maxPivot;

    /// <summary>
    /// Called after the content's children changed. An empty content is not laid out.
    /// </summary>
    public void RefreshList()
    {
        _rectTransformList.Clear();
        if (content == null)
        {
            Debug.LogWarning("[InfiniteScrollBase] content == NULL");
            return;
        }

        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform child = content.GetChild(i) as RectTransform;
            if (child != null && child.gameObject.activeSelf)
            {
                _rectTransformList.Add(child);
            }
        }

        if (_rectTransformList.Count > 0)
        {
            RepositionScrollElements();
        }
    }

    public virtual void RepositionScrollElements()
    {
        _minPivot = 0;
        _maxPivot = _rectTransformList.Count - 1;
    }
}
