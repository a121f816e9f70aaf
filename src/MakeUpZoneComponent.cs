using UnityEngine;

/// <summary>
/// One paintable part of a MakeUpZone: a renderer with a BoxCollider2D on its object. It passes
/// the painters that touch it to its zone.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class MakeUpZoneComponent : MonoBehaviour
{
    public string id;
    [RedNull]
    public SpriteRenderer spriteRenderer;

    public MakeUpComponentToolConfig PaintedConfig { get; private set; }

    private MakeUpZone _zone;

    public void Initialize(MakeUpZone zone)
    {
        _zone = zone;
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    public void Paint(MakeUpComponentToolConfig config, Material customMaterial)
    {
        PaintedConfig = config;
        if (spriteRenderer == null) return;

        spriteRenderer.sprite = config.sprite;
        spriteRenderer.material = customMaterial != null ? customMaterial : config.material;
    }

    public void Clean()
    {
        PaintedConfig = null;
        if (spriteRenderer == null) return;

        spriteRenderer.sprite = null;
        spriteRenderer.material = null;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (_zone != null)
        {
            _zone.OnComponentTouched(this, other);
        }
    }
}
