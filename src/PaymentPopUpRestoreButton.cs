using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button restore for the restore a product.
/// Use the PaymentPopUpButton as template more information and similar coments
/// </summary>
public class PaymentPopUpRestoreButton : MonoBehaviour
{
	/// <summary>
	/// Restore image name
	/// </summary>
	public const string RESTORE_IMAGE_NAME = "restore";
	
	
	/// <summary>
	/// Referencias al PaymentPopup
	/// </summary>
	[RedNull]
	public PaymentsPopUpController paymentsPopUpController;
	
	/// <summary>
	/// Referencia al prefab de carga
	/// </summary>
	[RedNull]
	public GameObject spin;
	
	/// <summary>
	/// Referencia a la imagen del boton
	/// </summary>
	public Image image;
	
	/// <summary>
	/// Referencia al botón
	/// </summary>
	public Button button;

	/// <summary>
	/// Textura generada
	/// </summary>
	private Texture2D generatedTexture;
	
	// ------ INITIALIZATION ---------
	
	private void Awake()
	{
		// Controlador
		if (paymentsPopUpController == null)
			paymentsPopUpController = GetComponentInParent<PaymentsPopUpController>();
		// Referencias a imágen y botón
		if (image == null)
			image = GetComponent<Image>();
		// Only fills references left empty in the inspector.
		if (button == null)
			button = GetComponent<Button>();
	}
	
	private void OnDestroy()
	{
		CleanImagesMemory();
	}

	
	/// <summary>
	/// Configure the restore button
	/// </summary>
	public void ConfigurePopUpButton()
	{
		// Desactivamos el botón
		if (button != null)
		button.interactable = false;

		// Carga de imagen
		string imagePath = SingletonGameObject<PaymentsManager>.Instance.GetImagePathForPayment(RESTORE_IMAGE_NAME);
		// The button stays disabled until the image loads; on a failed load it remains disabled.
		SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(imagePath, SingletonGameObject<PaymentsManager>.Instance.imagesVersion, OnPopUpImageLoadingFinished);
	}

	/// <summary>
	/// Restaura todas las compras realizadas por el usuario
	/// </summary>
	public void Restore()
	{
		// Without a controller the click does nothing.
		if (paymentsPopUpController == null)
		{
			return;
		}

		paymentsPopUpController.RestorePurchase();
	}

	
	/// <summary>
	/// Cuando la carga de la imagen del botón se ha completado
	/// </summary>
	/// <param name="isError"></param>
	/// <param name="texture"></param>
	private void OnPopUpImageLoadingFinished(bool isError, Texture2D texture)
	{
		// Stored before the error check so OnDestroy destroys the texture even on failure.
		generatedTexture = texture;
		// Error
		if (isError || texture == null)
		{
			return;
		}

		// Eliminamos el indicador de carga
		if (spin != null)
			Destroy(spin);

		// Actualizamos la imagen
		if (image != null)
		{
			// Full-texture sprite with a centered pivot, as in PaymentPopUpButton.
			image.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			image.enabled = true;
		}
		
		// Update botón
		if (button != null)
			button.interactable = true;

		texture = null;
	}

	/// <summary>
	/// Destruye las referencias a las imágenes usadas
	/// </summary>
	private void CleanImagesMemory()
	{
		// Update image to get the textures 
		if (image != null)
		{
			image.sprite = null;
			image.material = null;
			image.overrideSprite = null;
		}

		if (generatedTexture != null)
		{
			Destroy(generatedTexture);
		}
	}
}
