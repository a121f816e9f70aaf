using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each POPUP_PURCHASE_X layer: when the layer shows a new product list of the
/// PaymentPopUpManager it configures its buttons with it, and forwards their clicks.
/// </summary>
public class PaymentsPopUpController : MonoBehaviour
{
	/// <summary>
	/// Found in the scene when left empty.
	/// </summary>
	public PaymentPopUpManager paymentPopUpManager;
	public PaymentPopUpButton[] buttons;
	public PaymentPopUpRestoreButton restoreButton;

	private List<PaymentInfo> _configuredList;

	private void Start()
	{
		if (paymentPopUpManager == null)
		{
			paymentPopUpManager = FindObjectOfType<PaymentPopUpManager>();
		}
		if (paymentPopUpManager == null)
		{
			Debug.LogWarning("[PaymentsPopUpController] No PaymentPopUpManager");
		}
	}

	/// <summary>
	/// Runs while the layer is open, so every opening with a new list configures the buttons once.
	/// </summary>
	private void Update()
	{
		if (paymentPopUpManager == null)
		{
			return;
		}

		List<PaymentInfo> productList = paymentPopUpManager.GetCurrentProductList();
		if (productList == null || productList == _configuredList)
		{
			return;
		}
		_configuredList = productList;

		for (int b = 0; b < buttons.Length && b < productList.Count; b++)
		{
			if (buttons[b] != null)
			{
				buttons[b].ConfigurePopUpButton(productList[b]);
			}
		}

		if (restoreButton != null)
		{
			restoreButton.ConfigurePopUpButton();
		}
	}

	public void Purchase(string id)
	{
		if (paymentPopUpManager != null)
		{
			paymentPopUpManager.Purchase(id);
		}
	}

	public void RestorePurchase()
	{
		if (paymentPopUpManager != null)
		{
			paymentPopUpManager.RestorePurchase();
		}
	}
}
