using UnityEngine;

/// <summary>
/// A touch on this object's collider puts its sprite on the target renderer and raises
/// OnTextureDropped.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class TextureDropOnTouch : MonoBehaviour
{
    public Sprite sprite;
    [RedNull]
    public SpriteRenderer target;

    public delegate void OnTextureDroppedDelegate();
    public event OnTextureDroppedDelegate OnTextureDropped;

    void OnMouseDown()
    {
        if (target == null)
        {
            Debug.LogWarning("[TextureDropOnTouch] " + name + " has no target");
            return;
        }

        target.sprite = sprite;
        if (OnTextureDropped != null)
        {
            OnTextureDropped();
        }
    }
}
