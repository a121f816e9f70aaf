using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Field names must match the JSON keys, since LitJson maps them by name.
/// </summary>
[Serializable]
/// <summary>
/// Esta clase representa el estado de un pago. Los pagos son tratados en la version de producción con jerarquias 
/// Es decir el pago puede que sea gratuito pero si no hemos comprado uno de los padres eso significa que sigue
/// cerrado y por tanto necesitamos comprar como mínimo un padre que abre la compuerta para quedar desbloqueados todos sus hijos
/// </summary>
public class PaymentConfigItem
{
	/// <summary>
	/// Cada pago tiene un identificador que es el que está concatenado con el id del pago real efectuado en una plataforma 
	/// es decir , catering + com.elvetec.mrx.catering. Esto se debe a que el mismo pago en android lleva un identificador y
	/// en iOS es otro. Por tanto hay que concatenarlos
	/// </summary>
	public string paymentId;

	/// <summary>
	/// ¿Es gratutito?
	/// </summary>
	public bool free;
}

[Serializable]
/// <summary>
/// La jerarquía de un pago. Esta clase representa un pago como padre y como hijo. Tenga en cuenta que los pagos normales
/// no tienen padre pero son pagos con hijos.
/// </summary>
public class PaymentHierarchyItem
{
	/// <summary>
	/// Copies the children array so the copy and the original can be edited apart; strings are
	/// immutable. A null children array stays null.
	/// </summary>
	public PaymentHierarchyItem Copy()
	{
		PaymentHierarchyItem paymentHierarchyItem = new PaymentHierarchyItem();

		paymentHierarchyItem.paymentId = this.paymentId;

		if (this.children != null)
		{
			paymentHierarchyItem.children = new string[children.Length];

			for (int p = 0; p < children.Length; p ++)
			{
				paymentHierarchyItem.children[p] = children[p];
			}
		}
		return paymentHierarchyItem;
	}

	public string paymentId;
	public string[] children;
}

[Serializable]
/// <summary>
/// Esta clase representa la configuración de pop up , la configuración de botones que tiene un pop up y el tipo
/// de botón de que se trata. TODOS LOS BOTONES TIENEN QUE TENER ALGUNA DE ESTAS CLASES , SI NO SE ROMPE TODO
/// </summary>
public class VersionConfig
{
	public PaymentHierarchyItem[] hierarchy;
	public PopUpButtonConfigItem[] popUpButtonsConfig;

	/// <summary>
	/// Private lookup caches built on first query. Unity serialization skips private fields, so
	/// these never reach saved data.
	/// </summary>
	private Dictionary<string, PaymentHierarchyItem> hierarchyDict;
	private Dictionary<string, PopUpButtonConfigItem> popUpButtonsDict;
	
	/// <summary>
	/// Empty ids return null; ids not in the hierarchy also return null.
	/// </summary>
	public PaymentHierarchyItem GetHierarchyItem(string paymentId)
	{
		// NPE
		if (String.IsNullOrEmpty(paymentId))
		{
			return null;
		}

		PaymentHierarchyItem paymentHierarchyItem = null;

		// Built once: entries added to hierarchy after the first lookup are not seen.
		if (hierarchyDict == null)
		{
			FillHierarchyDict();
		}

		hierarchyDict.TryGetValue(paymentId, out paymentHierarchyItem);

		return paymentHierarchyItem;
	}

	/// <summary>
	/// Same lookup rules as GetHierarchyItem, keyed by popupButtonId.
	/// </summary>
	public PopUpButtonConfigItem GetPopUpButtonItem(string popupButtonId)
	{
		// NPE
		if (String.IsNullOrEmpty(popupButtonId))
		{
			return null;
		}

		PopUpButtonConfigItem popUpButtonConfigItem = null;

		if (popUpButtonsDict == null)
		{
			FillPopupButtonsDict();
		}

		popUpButtonsDict.TryGetValue(popupButtonId, out popUpButtonConfigItem);

		return popUpButtonConfigItem;
	}
	
	private void FillHierarchyDict()
	{
		hierarchyDict = new Dictionary<string, PaymentHierarchyItem>();

		if (hierarchy == null)
		{
			return;
		}

		// When paymentIds repeat, the first entry wins and later ones are ignored.
		for (int p = 0; p < hierarchy.Length; p++)
		{
			if (!hierarchyDict.ContainsKey(hierarchy[p].paymentId))
			{
				hierarchyDict.Add(hierarchy[p].paymentId, hierarchy[p]);
			}
		}
	}
	
	private void FillPopupButtonsDict()
	{
		popUpButtonsDict = new Dictionary<string, PopUpButtonConfigItem>();

		if (popUpButtonsConfig == null)
		{
			return;
		}

		// When popupButtonIds repeat, the first entry wins.
		for (int p = 0; p < popUpButtonsConfig.Length; p++)
		{
			if (!popUpButtonsDict.ContainsKey(popUpButtonsConfig[p].popupButtonId))
			{
				popUpButtonsDict.Add(popUpButtonsConfig[p].popupButtonId, popUpButtonsConfig[p]);
			}
		}
	}
}

[Serializable]
/// <summary>
/// La configuración de un pop up . Asocia cada pop con sus botones
/// </summary>
public class PopUpConfigItem
{
	public string popupId;

	public string[] popupButtonIds;
}

[Serializable]
/// <summary>
/// La configuración de un botón en un pop up . Asocia cada botón con su pago correspondiente. 
/// Cada botón tiene un id identificador y un id de pago asociado. Esto es fundamental para poder montar la interfaz de usuario correcta y
/// mostrar que pagos están disponibles
/// </summary>
public class PopUpButtonConfigItem
{
	public string popupButtonId;
	public string payment;

	/// <summary>
	/// All fields are strings, so a field-by-field copy is fully independent.
	/// </summary>
	public PopUpButtonConfigItem Copy()
	{
		PopUpButtonConfigItem popUpButtonConfigItem = new PopUpButtonConfigItem();

		popUpButtonConfigItem.popupButtonId = this.popupButtonId;
		popUpButtonConfigItem.payment = this.payment;

		return popUpButtonConfigItem;
	}

}

/// <summary>
/// Field names must match the JSON keys, since LitJson maps them by name.
/// </summary>
[Serializable]
/// <summary>
/// Clase principal de configuración. Todo el estado de la plataforma de pagos se configura aquí
/// </summary>
public class PaymentsConfig
{
	public string version;
	/// <summary>
	/// Must equal the id of an entry in configABTest, compared case-insensitively, or
	/// GetDefaultPaymentsConfig returns null.
	/// </summary>
	public string defaultConfigId;
	public int backgroundTimeForResetVideo;
	public PaymentConfigItem[] payments;
	public string[] virtualPayments;
	public ImagesConfig imagesConfig;
	public PopUpConfigItem[] popUpConfig;
	public VersionConfig versionConfig;
	public PurchaseLockExpirationConfig purchaseLockExpirationConfig;
	
	public ABTestConfigItem[] configABTest;
}

[Serializable]
/// <summary>
/// Configuración avanzada de un slot de vídeo necesario para la expiración delnslot. Cuando expira
/// el tiempo el usuario puede abrir los botones de un pop up dependiendo de la scene en cuestión. Para ello esta clase
/// en base a su scene identificator dictamina que pasará y que no. Un escena me abre todo los botones y a la siguiente le
/// puedo decir que por extensión de la videocinta no abra los botones bloqueados
/// </summary>
public class SceneBehaviourLockConfig
{
	public string sceneId;
	public bool activeExpiration;
	public LockTargetModeEnum videoLockMode;
}

[Serializable]
/// <summary>
/// Cuando la cinta o bloqueo ha expirado hay que definir el comportamiento de la expiración de la cinta y el slot de vídeo. Para ello esta clase determina
/// dependiendo de cada escena! que tiene que hacer cada una con los slots y cuando expira los mismos.
/// Hay que ser especialmente cuidadoso en esta clase porque todas las escenas están obligadas a tenerla rellena. En caso
/// contrario se rompe todo
/// </summary>
public class PurchaseLockExpirationConfig
{
	/// <summary>
	/// The value is in hours.
	/// </summary>
	public int expiredHoursToDisablePurchaseLock;
	public SceneBehaviourLockConfig[] scenesBehavioursAfterExpireConfig;
}

[Serializable]
/// <summary>
/// CLASE IMPORTANTE. Configuración de las imágenes remotas por idioma. Con esto definimos el path
/// de internet para mostrar las imágenes
/// </summary>
public class ImagesConfig
{
	public string version;
	public string imagesPathIOS;
	public string imagesPathAndroid;
	public string[] languages;
}

[Serializable]
/// <summary>
/// Esta clase representa los disitintos ids de un slot cuando queremos realizar un bloqueo de búsqueda
/// insidiosa dentro de una escena. Es decir todos lo que necesitan consultar el estado de un bloqueo por 
/// una cuestion logica deben ser capaces de comunicarse : Esta clase enumera el estado del slot o cinta de vídeo
/// </summary>
public class LockConfigItem
{
	public string sceneId;
	public LockTargetModeEnum lockTargetMode;
	public LockModeEnum lockMode;
	public LockTriggerModeEnum sceneTargetTriggerMode;
	public int lockTargetTriggerTime;
	public int freeSessions;
	public GenericParameterItem[] customParameters;
}

[Serializable]
/// <summary>
/// Clase lista de compra. Básicamente un A/B Testing como el UX
/// </summary>
public class ABTestConfigItem
{
	public string id;
	public LockConfigItem[] lockConfig;
}

[Serializable]
/// <summary>
/// Parametros customizados del bloqueo. Normalmente este objeto va incluido en LockConfigItem
/// </summary>
public class GenericParameterItem
{
	public string parameterId;
	public string parameterValue;
}
