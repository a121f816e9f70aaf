using System;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using StoreService;
using UnityEngine;

/// <summary>
/// Holds the payments config and talks to the store: popup infos, purchases, restores and the
/// purchased state of every payment. Payment ids in the config are the store product ids.
/// </summary>
public class PaymentsManager : SingletonGameObject<PaymentsManager>
{
	public delegate void TransactionDelegate();
	public delegate void RestoreDelegate(string value);
	public delegate void PopUpInfoDelegate(List<PaymentInfo> popupInfoList);

	public event TransactionDelegate OnTransactionCompleted;
	public event TransactionDelegate OnTransactionFailed;
	public event RestoreDelegate OnRestoreProductCompleted;
	public event RestoreDelegate OnRestoreFailed;
	public event PopUpInfoDelegate OnRequestPopUpInfoFinished;

	/// <summary>
	/// Created with the local config (Resources/paymentsConfig) when none is assigned.
	/// </summary>
	public PaymentsConfigAsset paymentsConfigAsset;
	public bool ready;
	public string imagesVersion;

	private Dictionary<string, string> _prices = new Dictionary<string, string>();
	private List<string> _owned = new List<string>();

	public override void Initialize()
	{
		if (paymentsConfigAsset == null)
		{
			paymentsConfigAsset = ScriptableObject.CreateInstance<PaymentsConfigAsset>();
			paymentsConfigAsset.localConfig = Resources.Load<TextAsset>("paymentsConfig");
		}
		paymentsConfigAsset.ImportFromLocalConfig();

		PaymentsConfig config = paymentsConfigAsset.config;
		if (config == null)
		{
			Debug.LogWarning("[PaymentsManager] No payments config");
		}
		else if (config.imagesConfig != null)
		{
			imagesVersion = config.imagesConfig.version;
		}

		// Owned products come with the store's product list, as receipts do.
		List<StoreProduct> products = Store.GetProducts();
		for (int p = 0; p < products.Count; p++)
		{
			_prices[products[p].id] = products[p].price;
			if (products[p].owned && !_owned.Contains(products[p].id))
			{
				_owned.Add(products[p].id);
			}
		}

		ready = true;
	}

	public ABTestConfigItem GetActiveABTestConfig()
	{
		if (paymentsConfigAsset == null || paymentsConfigAsset.config == null)
		{
			return null;
		}
		return paymentsConfigAsset.GetABTestConfig(paymentsConfigAsset.config.defaultConfigId);
	}

	public string GetImagePathForPayment(string name)
	{
		string imagesPath = string.Empty;
		if (paymentsConfigAsset.config != null && paymentsConfigAsset.config.imagesConfig != null)
		{
			imagesPath = paymentsConfigAsset.config.imagesConfig.imagesPathAndroid;
		}
		return JsonSource.GetServerRootUrl() + "/" + imagesPath + "/" + name + ".png";
	}

	/// <summary>
	/// One PaymentInfo per button of the popup, in config order; an unknown popup gives an empty list.
	/// </summary>
	public void RequestPopUpInfo(PurchasePopupDefs popup)
	{
		List<PaymentInfo> infoList = new List<PaymentInfo>();
		PaymentsConfig config = paymentsConfigAsset.config;
		string popupId = PurchaseUtils.GetPurchasePopupId(popup);

		if (config != null && config.popUpConfig != null && config.versionConfig != null)
		{
			for (int p = 0; p < config.popUpConfig.Length; p++)
			{
				PopUpConfigItem popUpConfigItem = config.popUpConfig[p];
				if (popUpConfigItem.popupId != popupId || popUpConfigItem.popupButtonIds == null)
				{
					continue;
				}

				for (int b = 0; b < popUpConfigItem.popupButtonIds.Length; b++)
				{
					PopUpButtonConfigItem buttonItem = config.versionConfig.GetPopUpButtonItem(popUpConfigItem.popupButtonIds[b]);
					if (buttonItem == null)
					{
						Debug.LogWarning("[PaymentsManager] Unknown popup button " + popUpConfigItem.popupButtonIds[b]);
						continue;
					}

					PaymentInfo info = new PaymentInfo();
					info.id = buttonItem.payment;
					info.imagePath = GetImagePathForPayment(buttonItem.payment);
					string price;
					_prices.TryGetValue(buttonItem.payment, out price);
					info.price = price;
					infoList.Add(info);
				}
				break;
			}
		}

		if (OnRequestPopUpInfoFinished != null)
		{
			OnRequestPopUpInfoFinished(infoList);
		}
	}

	public void PurchaseProduct(string productId)
	{
		StartCoroutine(PurchaseRoutine(productId));
	}

	public void RestorePurchases()
	{
		StartCoroutine(RestoreRoutine());
	}


	public bool AreAllPaymentsPurchased()
	{
		PaymentsConfig config = paymentsConfigAsset.config;
		if (config == null || config.payments == null)
		{
			return false;
		}

		for (int p = 0; p < config.payments.Length; p++)
		{
			if (!IsPurchased(config.payments[p].paymentId))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Owned itself, or a parent of it in versionConfig.hierarchy (at any depth) is owned.
	/// A free payment is no exception: it stays closed until a parent is bought.
	/// </summary>
	public bool IsPurchased(string paymentId)
	{
		if (String.IsNullOrEmpty(paymentId))
		{
			return false;
		}
		if (_owned.Contains(paymentId))
		{
			return true;
		}

		PaymentsConfig config = paymentsConfigAsset.config;
		if (config == null || config.versionConfig == null || config.versionConfig.hierarchy == null)
		{
			return false;
		}

		PaymentHierarchyItem[] hierarchy = config.versionConfig.hierarchy;
		for (int h = 0; h < hierarchy.Length; h++)
		{
			if (hierarchy[h].children != null && Array.IndexOf(hierarchy[h].children, paymentId) >= 0 && IsPurchased(hierarchy[h].paymentId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The store answers on a later frame, as a real store does.
	/// </summary>
	private IEnumerator PurchaseRoutine(string productId)
	{
		yield return null;

		Store.Purchase(productId, delegate(bool success)
		{
			if (success)
			{
				if (!_owned.Contains(productId))
				{
					_owned.Add(productId);
				}
				if (OnTransactionCompleted != null)
				{
					OnTransactionCompleted();
				}
			}
			else if (OnTransactionFailed != null)
			{
				OnTransactionFailed();
			}
		});
	}

	private IEnumerator RestoreRoutine()
	{
		yield return null;

		Store.Restore(delegate(List<string> restored)
		{
			if (restored.Count == 0)
			{
				if (OnRestoreFailed != null)
				{
					OnRestoreFailed("Nothing to restore");
				}
				return;
			}

			for (int p = 0; p < restored.Count; p++)
			{
				if (!_owned.Contains(restored[p]))
				{
					_owned.Add(restored[p]);
				}
				if (OnRestoreProductCompleted != null)
				{
					OnRestoreProductCompleted(restored[p]);
				}
			}
		});
	}
}
