using UnityEngine;

/// <summary>
/// Data with the material and sprite an action object applies.
/// </summary>
public class DataMaterial : DataBase
{
    public Material material;
    public Sprite sprite;
}
