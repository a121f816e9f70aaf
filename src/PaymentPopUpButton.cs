using System;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  Boton que representa un pago en la PaymentPopup y por tanto el que se compra realmente.
/// Tiene un conjunto de referencias a las interfaces gráficas como la imagen, el precio o el propio botón
/// Es configurable a través del componente PaymentInfo. Por ello se asegura que tengamos todos los datos que necesitamos
/// null check en ConfigurePopUpButton
/// </summary>
public class PaymentPopUpButton : MonoBehaviour
{
	/// <summary>
	/// Referencias al PaymentPopup
	/// </summary>
	[RedNull]
	public PaymentsPopUpController paymentsPopUpController;
	
	/// <summary>
	/// Refernecia al prefab de carga
	/// </summary>
	[RedNull]
	public GameObject spin;
	
	/// <summary>
	/// Anim Reference
	/// </summary>
	public Animator anim;
	/// <summary>
	/// An empty name skips the animation when the image arrives.
	/// </summary>
	public string doInAnimationStateName = "TurnOn";
	
	

	
	/// <summary>
	/// Referencia al texto del precio del boton
	/// </summary>
	public Text priceText;
	
	/// <summary>
	/// Referencia al componente que contiene la imagen del botón
	/// </summary>
	public Image image;
	
	/// <summary>
	/// Referencia al botón
	/// </summary>
	public Button button;
	

	/// <summary>
	/// Stays null until a valid PaymentInfo arrives, so clicks before then are ignored by Purchase.
	/// </summary>
	private PaymentInfo currentPaymentInfo;
	
	/// <summary>
	/// Textura generada
	/// </summary>
	private Texture2D generatedTexture;



	/// <summary>
	/// Only fills references left empty in the inspector; assigned ones are kept.
	/// </summary>
	private void Awake()
	{
		if (paymentsPopUpController == null)
			paymentsPopUpController = GetComponentInParent<PaymentsPopUpController>();
		if (image == null)
			image = GetComponent<Image>();
		if (button == null)
			button = GetComponent<Button>();
		if (priceText == null)
			priceText = GetComponentInChildren<Text>();
	}

	/// <summary>
	/// Limpia la memoria sobretodo la referencia a las imágenes
	/// </summary>
	public void OnDestroy()
	{
		CleanImagesMemory();
	}


	/// <summary>
	/// Configura el botón con el identificador de la compra y demás datos. Verifica que los datos son correctos
	/// </summary>
	/// <param name="paymentInfo"></param>
	public void ConfigurePopUpButton(PaymentInfo paymentInfo)
	{
		// Atributos nulls que no podemos configurar el botón
		if (paymentInfo == null || (String.IsNullOrEmpty(paymentInfo.imagePath) || String.IsNullOrEmpty(paymentInfo.price) ))
		{
			// An invalid info leaves the previous configuration and its image untouched.
			return;
		}

		currentPaymentInfo = paymentInfo;

		// Deshabilitamos text price e interfaz del botón
		if (priceText != null)
			priceText.enabled = false;
		// Price and button stay hidden and disabled until the image callback succeeds, so a failed
		// load leaves the button unusable.
		if (button != null)
			button.interactable = false;

		// Carga de imagen
		SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(paymentInfo.imagePath, SingletonGameObject<PaymentsManager>.Instance.imagesVersion, OnPopUpImageLoadingFinished);
	}
	
	/// <summary>
	/// Realiza la compra del botón
	/// </summary>
	public void Purchase()
	{
		// Error
		if (paymentsPopUpController == null || currentPaymentInfo == null || String.IsNullOrEmpty(currentPaymentInfo.id))
		{
			return;
		}

		paymentsPopUpController.Purchase(currentPaymentInfo.id);
	}

	
	/// <summary>
	/// Cuando la carga de la imagen del botón se ha completado
	/// </summary>
	/// <param name="isError"></param>
	/// <param name="texture"></param>
	private void OnPopUpImageLoadingFinished(bool isError, Texture2D texture)
	{
		// Actualizamos la textura generada
		generatedTexture = texture;
		
		// The texture is stored before this check so OnDestroy can destroy it even when the load
		// failed.
		if (isError || texture == null || currentPaymentInfo == null)
		{
			return;
		}

		// Eliminamos el indicador de carga
		if (spin != null)
			Destroy(spin);

		// Actualizamos la imagen
		if (image != null)
		{
			// Sprite covers the whole texture with a centered pivot; a 256x128 texture gives a
			// rect of (0, 0, 256, 128).
			image.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			image.enabled = true;
		}
		

		// Update botón
		if (button != null)
			button.interactable = true;

		// Update Anim
		if (anim != null)
			if (!String.IsNullOrEmpty(doInAnimationStateName))
				anim.Play(doInAnimationStateName);

		// Update Precio
		if (priceText != null)
		{
			priceText.text = currentPaymentInfo.price;
			priceText.enabled = true;
		}

		texture = null;
	}

	/// <summary>
	/// Limpia todas las referencias a las imágenes que contiene
	/// </summary>
	private void CleanImagesMemory()
	{
		// References are cleared before the texture is destroyed so the Image does not keep
		// pointing at a destroyed sprite source.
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
