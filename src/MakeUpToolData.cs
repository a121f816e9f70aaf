using System;
using UnityEngine;

/// <summary>
/// Serialized view data for one painting scroll button.
/// </summary>
[Serializable]
//**** VIEW DATA FOR PAINTING SCROLLBUTTONS
public class MakeUpToolData : DataBase
{
	public string makeUpScrollId;
	public MakeUpToolType secondaryItemType;
}
