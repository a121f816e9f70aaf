using UnityEngine;

/// <summary>
/// Solo almacena los datos obligatorios para la PaymentPopup.
/// </summary>
public class PaymentInfo
{
	/// <summary>
	/// id feeds Purchase; imagePath and price must be non-empty or configuration is skipped.
	/// </summary>
	public string id;
	public string imagePath;
	public string price;
}
