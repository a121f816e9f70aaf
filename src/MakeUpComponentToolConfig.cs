using System;
using UnityEngine;

/// <summary>
/// What paints one component of a make-up zone: the component's id and the sprite and material it
/// gets.
/// </summary>
[Serializable]
public class MakeUpComponentToolConfig
{
    public string componentId;
    public Sprite sprite;
    public Material material;
}
