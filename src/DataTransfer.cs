using UnityEngine;

/// <summary>
/// Inspector-set data record that adds a single final sprite to DataBase.
/// </summary>
public class DataTransfer : DataBase
{
    public Sprite FinalSprite;
}
