using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Este componente se encarga de deshabilitar un boton si el se se ha comprado. En este caso el id que se le pone al
/// componente se hace para todos los payments no solo para uno en concreto
/// </summary>
public class DisabledShopButton : MonoBehaviour 
{

	/// <summary>
	/// ¿Se ha inicializado el componente? Se trata de evitar referencias nulleadas al producto. para ello lo comprobamos a
	/// través de un update 
	/// </summary>
	private bool configured = false;

	
	/// <summary>
	/// Polls every frame until the manager reports ready, so subscribing never happens against a
	/// manager that is still loading. After one successful Configure this is a no-op.
	/// </summary>
	private void Update()
	{
		if (!configured)
		{
			Configure();
		}
	}
	
	/// <summary>
	/// Método de limpieza. Elimina los listeners del componente
	/// </summary>
	protected void OnDestroy()
	{
		// Guarded with exists so teardown does not touch a manager that is already gone. Removing
		// a handler that was never added, because Configure never ran, does nothing.
		if (SingletonGameObject<PaymentsManager>.exists)
		{
			SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= OnPurchase;
			SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= HandleRestoreProductCompleted;
		}
	}
	
	/// <summary>
	/// Configura el componente
	/// </summary>
	private void Configure()
	{
		// No está listo para realizar la configuracíon
		if (!SingletonGameObject<PaymentsManager>.Instance.ready)
		{
			// configured stays false, so Update retries next frame.
			return;
		}
		
		// Suscribimos todos los eventos dependientes del manager
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += OnPurchase;
		// Subscriptions happen exactly once, because configured is set right after and Update
		// stops calling Configure.
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += HandleRestoreProductCompleted;
		
		// Miramos estado de pagos
		CheckPaymentStatus();
		
		// Configurado ok
		configured = true;
	}
	
	
	/// <summary>
	/// Deshabilita el botón si comprobamos que el pago ha sido efectuado 
	/// </summary>
	protected virtual void OnPurchase()
	{
		CheckPaymentStatus();
	}


	/// <summary>
	/// Deshabilita el botón si comprobamos que el pago ha sido efectuado 
	/// </summary>
	/// <param name="productId"></param>
	protected virtual void HandleRestoreProductCompleted(string productId)
	{
		CheckPaymentStatus();
	}
	
	/// <summary>
	/// Compruebe el estado de los pagos
	/// </summary>
	private void CheckPaymentStatus()
	{
		// Only disables, never re-enables: once every payment is owned the button stays off for
		// the life of this component.
		if (SingletonGameObject<PaymentsManager>.Instance.AreAllPaymentsPurchased())
		{
			DisableButton();
		}
	}
	
	/// <summary>
	/// Solo deshabilita el botón
	/// </summary>
	private void DisableButton()
	{
		Button btn = GetComponent<Button>();
		if (btn != null)
		{
			btn.interactable = false;
		}
	}
}
