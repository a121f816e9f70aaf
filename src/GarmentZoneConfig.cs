/*
 * Serializable pairing of a puppet zone with the sprite and material that a garment puts there.
 */
using UnityEngine;

[System.Serializable]
public class GarmentZoneConfig
{
    public PuppetZone zone;
    public Sprite sprite;
    public Material material;
}
