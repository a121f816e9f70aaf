using UnityEngine;

/// <summary>
/// Data carried by an action object; ActionObjectManager finds objects by this id.
/// </summary>
public class DataBase : CustomMono
{
    public string id;
}
