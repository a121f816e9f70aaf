/*
 * Asset grouping garments; SetupWardrobe clears zones, then applies them in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WardrobeConfigStatic : ToolConfigStatic
{
    public List<GarmentConfigStatic> garmentList = new List<GarmentConfigStatic>();
}
