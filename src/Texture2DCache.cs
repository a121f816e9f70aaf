using UnityEngine;

/// <summary>
/// Texture store handed to each MakeUpZone by MakeUpManager. Zones paint whole sprites, so nothing
/// reads it yet.
/// </summary>
public class Texture2DCache : MonoBehaviour
{
}
