/*
 * Inspector-set data record holding a material, a sprite and three mask sprites.
 */
using UnityEngine;

public class DataStickers : DataBase
{
    public Material material;
    public Sprite sprite;
    public Sprite mask1;
    public Sprite mask2;
    public Sprite mask3;
}
