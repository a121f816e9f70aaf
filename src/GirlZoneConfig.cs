/*
 * Serializable pairing of a puppet zone with the sprite and material that a girl puts there.
 */
using UnityEngine;

[System.Serializable]
public class GirlZoneConfig
{
    public PuppetZone zone;
    public Sprite sprite;
    public Material material;
}
