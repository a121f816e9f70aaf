/*
 * Lays scroll items out in a single row or column. It can first resize each item to its Image
 * sprite's aspect ratio. Resized items keep the first item's cross-axis size: height when
 * horizontal, width when vertical. RepositionScrollElements places the items edge to edge with
 * padding between them, starting near the content's left or bottom edge, and then sets the pivot
 * range to cover every item. It relies on the base's _rectTransformList, content, horizontal and
 * padding, and needs at least one item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfiniteScrollResizeBasedOnSprite : InfiniteScrollBase
{

	public bool rescaleRectBasedOnSprite = false;

	protected List<Vector2> _rectSizeList = new List<Vector2>();

	protected List<Image> _imageList = new List<Image>();

	/// <summary>
	/// Rebuilds _imageList to line up index by index with _rectTransformList.
	/// </summary>
	protected void UpdateInternalImageList()
	{
		_imageList.Clear();
		if (_rectTransformList != null && _rectTransformList.Count > 0)
		{
			for (int i = 0; i < _rectTransformList.Count; i++)
			{

				Image image = _rectTransformList[i].gameObject.GetComponent<Image>();
				if (image == null)
				{
					Debug.LogWarning("[InfiniteScrollResizeBasedOnSprite] image == NULL");
				}
				// Null entries are still added so that index i here always matches transform i.
				_imageList.Add(image);
			}
		}
	}

	protected void UpdateRectSizeListBasedOnSprite()
	{
		_rectSizeList.Clear();
		// The first item's current rect is the reference for every size, and for the fallback
		// ratio used when an item has no image or sprite.
		float originalWidth = _rectTransformList[0].rect.width;
		float originalHeight = _rectTransformList[0].rect.height;
		float originalRectRatio = originalWidth / originalHeight;
		float ratio = 0f;

		UpdateInternalImageList();

		if (horizontal)
		{
			for (int i = 0; i < _imageList.Count; i++)
			{

				if (_imageList[i] != null && _imageList[i].sprite != null)
				{
					ratio = _imageList[i].sprite.rect.width / _imageList[i].sprite.rect.height;
				}
				else
				{
					ratio = originalRectRatio;
				}
                // Example: with a reference height of 100 and a sprite of 200x50, the ratio is 4
                // and the item becomes 400x100.
                _rectSizeList.Add(new Vector2(originalHeight * ratio, originalHeight));
			}
		}
		else
		{
            for (int i = 0; i < _imageList.Count; i++)
            {
				if (_imageList[i] != null && _imageList[i].sprite != null)
				{
					ratio = _imageList[i].sprite.rect.width / _imageList[i].sprite.rect.height;
				}
				else
				{
					ratio = originalRectRatio;
				}
				// Example: with a reference width of 100 and a sprite of 50x100, the ratio is 0.5
				// and the item becomes 100x200.
				_rectSizeList.Add(new Vector2(originalWidth, originalWidth / ratio));
			}
		}
	}

	public override void RepositionScrollElements()
	{
		float totalSize = 0;
		// Content is reset to zero so the layout starts from a known scroll position.
		content.anchoredPosition = Vector2.zero;
		Vector2 firstPosition = Vector2.zero;

		if (rescaleRectBasedOnSprite)
		{
			UpdateRectSizeListBasedOnSprite();
			for (int i = 0; i < _rectTransformList.Count; i++)
			{
				// The sizes are applied before layout, because the positions below read each
				// rect's resized width or height.
				_rectTransformList[i].sizeDelta = _rectSizeList[i];
			}
		}

		if (horizontal)
		{
			for (int i = 0; i < _rectTransformList.Count; i++)
			{
				totalSize += _rectTransformList[i].rect.width;
			}

			totalSize += padding * (_rectTransformList.Count - 1);
			// Example: a content width of 1000 with padding 10 puts the first item's left edge at
			// -490, so its center sits at -490 plus half its width.
			firstPosition.x = -1 * content.rect.width / 2 + padding;
			Vector2 workingV2 = new Vector2(firstPosition.x + _rectTransformList[0].rect.width / 2, content.anchoredPosition.y);
			for (int i = 0; i < _rectTransformList.Count - 1; i++)
			{
				_rectTransformList[i].anchoredPosition = workingV2;
				// Only z is reset, keeping every item on the content's plane after its anchored
				// position is set.
				_rectTransformList[i].localPosition = new Vector3(_rectTransformList[i].localPosition.x, _rectTransformList[i].localPosition.y, 0);
				// The next center is this center plus half of each neighbour plus padding. For
				// widths 100 and 60 with padding 10, a center of -440 moves to -350.
				workingV2 = new Vector2(workingV2.x + _rectTransformList[i].rect.width / 2 + _rectTransformList[i + 1].rect.width / 2 + padding, workingV2.y);
			}
			// The loop stops one short, so the last item is placed here using the position
			// computed for it.
			_rectTransformList[_rectTransformList.Count - 1].anchoredPosition = workingV2;
			_rectTransformList[_rectTransformList.Count - 1].localPosition = new Vector3(_rectTransformList[_rectTransformList.Count - 1].localPosition.x, _rectTransformList[_rectTransformList.Count - 1].localPosition.y, 0);
		}
		else
		{
			for (int i = 0; i < _rectTransformList.Count; i++)
			{
				totalSize += _rectTransformList[i].rect.height;
			}

			totalSize += padding * (_rectTransformList.Count - 1);
			firstPosition.y = -1 * content.rect.height / 2 + padding;
			// The vertical layout starts at the bottom edge, and y grows with each item.
			Vector2 workingV2 = new Vector2(content.anchoredPosition.x, firstPosition.y + _rectTransformList[0].rect.height / 2);

			for (int i = 0; i < _rectTransformList.Count - 1; i++)
			{
				_rectTransformList[i].anchoredPosition = workingV2;
				_rectTransformList[i].localPosition = new Vector3(_rectTransformList[i].localPosition.x, _rectTransformList[i].localPosition.y, 0);
				workingV2 = new Vector2(workingV2.x, workingV2.y + _rectTransformList[i].rect.height / 2 + _rectTransformList[i + 1].rect.height / 2 + padding);
			}
			_rectTransformList[_rectTransformList.Count - 1].anchoredPosition = workingV2;
			_rectTransformList[_rectTransformList.Count - 1].localPosition = new Vector3(_rectTransformList[_rectTransformList.Count - 1].localPosition.x, _rectTransformList[_rectTransformList.Count - 1].localPosition.y, 0);
		}
		_minPivot = 0;
		// The pivot range spans every index, from the first item to the last.
		_maxPivot = _rectTransformList.Count - 1;
	}

}
