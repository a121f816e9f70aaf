using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// Manager for the payment popup process 
/// </summary>
public class PaymentPopUpManager : MonoBehaviour 
{
	/// <summary>
	/// Audio id from resources folder
	/// </summary>
	private const string PURCHASE_ERROR_AUDIO_ID = "Purchase_Error";

	/// <summary>
	/// One popup layout exists per count, POPUP_PURCHASE_X1 to X4, so more products than this
	/// cannot be shown.
	/// </summary>
	private const int MAX_BUTTONS_FOR_STORE = 4;
	

	/// <summary>
	/// Called when a purchase has been finished with success or not
	/// </summary>
	public delegate void OnPurchseFinishedDelegate();
	/// <summary>
	/// Raised on both success and failure, before the result popup opens.
	/// </summary>
	public event OnPurchseFinishedDelegate OnPurchseFinished;
	
	/// <summary>
	/// Called when a restore has been finished with success or not
	/// </summary>
	public delegate void OnRestoreFinishedDelegate();
	public event OnRestoreFinishedDelegate OnRestoreFinished;


	/// <summary>
	/// Null before the first popup and again after any purchase result; restore results leave it as
	/// it is.
	/// </summary>
	private List<PaymentInfo> currentProductList;

	
	private void OnDestroy()
	{
		if (SingletonGameObject<PaymentsManager>.exists)
		{
			SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
			SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;
			SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
			SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
		}
	}


	// ---- Pop UP Calls ---------------

	
	/// <summary>
	/// Pop up with the active productList. This list contains the products for the current scene or hall of fame.
	/// This list has to have between 1 and 4 products. 
	/// This list is cleared when the pop up is finished. WARNING If this list is cleared we are not notified through any event
	/// </summary>
	/// <param name="productList">This list has to have between 1 and 4 products</param>
	public void ShowPopUpStore(List<PaymentInfo> productList)
	{
		// A null list is treated like a shop error: error sound plus SHOP_ERROR popup.
		if (productList == null)
		{
			ShowPopUpError();
			return;
		}
		// Extra products are dropped: a list of 6 shows only the first 4. GetRange copies the
		// range, so the caller's list is not changed.
		int count = Mathf.Min(productList.Count, MAX_BUTTONS_FOR_STORE);
		currentProductList = productList.GetRange(0, count);

		// Obrimos el popup de producto
		switch (currentProductList.Count)
		{
			case 0:
				// An empty list opens no product popup, only the error popup.
				Debug.LogWarning("STORE ERROR. Product list empty when pop up showing.");
				ShowPopUpError();
				break;
			case 1:
				SingletonGameObject<MainGUI>.Instance.OpenPopup(PopupDefs.POPUP_PURCHASE_X1);
				break;
			case 2:
				SingletonGameObject<MainGUI>.Instance.OpenPopup(PopupDefs.POPUP_PURCHASE_X2);
				break;
			case 3:
				SingletonGameObject<MainGUI>.Instance.OpenPopup(PopupDefs.POPUP_PURCHASE_X3);
				break;
			case 4:
				SingletonGameObject<MainGUI>.Instance.OpenPopup(PopupDefs.POPUP_PURCHASE_X4);
				break;
		}
	}
	
	/// <summary>
	/// Opens the error pop up for problems with the background process or the net
	/// </summary>
	public void ShowPopUpError()
	{
		PlayAudioError();
		
		// Plays the sound before opening the popup, and only when the current scene is a Scene.
		SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.SHOP_ERROR);
	}
	
	
	// --------- Purchases & Restore ---------------
	
	/// <summary>
	/// Purchase a product. The button id goes like an argument. All bindings are done in the process
	/// </summary>
	/// <param name="id"> The id of the button clicked </param>
	public void Purchase(string id)
	{
		// Handlers are added just before the purchase, and each result handler removes both, so
		// only the first result of this purchase is handled.
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += ShowPopUpPurchaseOk;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed += ShowPopUpPurchaseError;
		SingletonGameObject<PaymentsManager>.Instance.PurchaseProduct(id);
	}
	
	/// <summary>
	/// Issue the restore action
	/// </summary>
	public void RestorePurchase()
	{
		// Same pattern as Purchase: both restore handlers come off at the first result.
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += ShowPopUpRestoreCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed += ShowPopUpRestoreError;
		SingletonGameObject<PaymentsManager>.Instance.RestorePurchases();
	}

	/// <summary>
	/// Returns the producs list for the current pop up
	/// </summary>
	/// <returns></returns>
	public List<PaymentInfo> GetCurrentProductList()
	{
		// Can return null; see currentProductList.
		return currentProductList;
	}


	// ------- CALLBACKS --------
	
	/// <summary>
	/// Purchase OK finished
	/// </summary>
	private void ShowPopUpPurchaseOk()
	{
		// Unsubscribe events
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;

		// Notificamos al controlador de que se ha comprado un producto
		if (OnPurchseFinished != null)
		{
			// Listeners run while currentProductList still holds the products of this popup; it is
			// cleared right after.
			OnPurchseFinished();
		}
		// Clears the list so the next popup cannot reuse products from this purchase.
		currentProductList = null;
		
		SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.PURCHASE_OK);
	}

	/// <summary>
	/// Purchase error on iOS or Android network returns a problem 
	/// </summary>
	private void ShowPopUpPurchaseError()
	{
		// Unsubscribe events
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;

		// 	Error purchase
		Debug.LogWarning("STORE ERROR. Purchase error from iOS/Android store.");
			
		if (OnPurchseFinished != null)
		{
			OnPurchseFinished();
		}
		currentProductList = null;

		PlayAudioError();
		
		SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.PURCHASE_ERROR);
	}

	/// <summary>
	/// Restore success on iso or android store network
	/// </summary>
	private void ShowPopUpRestoreCompleted(string productId)
	{
		// Unsubscribe events
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
		// Runs on the first restored product, so the OK popup is shown once even if more products
		// are restored later.
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
		
		if (OnRestoreFinished != null)
		{
			OnRestoreFinished();
		}
		
		SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.RESTORE_OK);
	}
	
	/// <summary>
	/// Restore problem with network on iOS or Android
	/// </summary>
	private void ShowPopUpRestoreError(string error)
	{
		// Unsubscribe events
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
		
		Debug.LogWarning("STORE ERROR. Restore error from iOS/Android store. Possibly timeout");
				
		if (OnRestoreFinished != null)
		{
			OnRestoreFinished();
		}

		PlayAudioError();

		SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.RESTORE_ERROR);
	}

	
	/// <summary>
	/// Plays the error audio
	/// </summary>
	private void PlayAudioError()
	{
		// Skipped when there is no current scene.
		Scene scene = SingletonGameObject<GameManager>.Instance.currentScene;
		if (scene != null)
		{
			scene.PlayAudio(PURCHASE_ERROR_AUDIO_ID);
		}
	}
}
