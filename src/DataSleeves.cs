/*
 * Inspector-set data record: a material, a sprite, two side positions and a rotation.
 */
using UnityEngine;

public class DataSleeves : DataBase
{
    public Material material;
    public Sprite sprite;
    public Vector3 RightSidePosition;
    public Vector3 LeftSidePosition;
    public Vector3 Rotation;
}
