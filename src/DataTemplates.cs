/*
 * Inspector-set data record holding a material and two sprites, a previous one and a final one.
 */
using UnityEngine;

public class DataTemplates : DataBase
{
    public Material material;
    public Sprite previousSprite;
    public Sprite FinalSprite;
}
