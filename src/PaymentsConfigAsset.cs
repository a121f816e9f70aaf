using System;
using System.Text;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This class help us to store the config asset and store and load a new config. Is a simple ScriptableObject
/// </summary>
public class PaymentsConfigAsset : ScriptableObject
{
	public TextAsset localConfig;
	public PaymentsConfig config;

	/// <summary>
	/// Header written at the top of the saved json
	/// </summary>
	private const string PAYMENTSCONFIG_JSON_HEADER = @"//Lock Slots by Scene:
//- Catering : ""fistClient"" y ""secondClient""
//- FanGear Shop : ""SleeveState"" , ""SleeveStateNeedle"" y ""TransferStateIron""
//- Backsgtage : ""CleanerState"" , ""InstrumentsState"" , ""DevicesState"" y ""DevicesFirstAction"" 
";


	
	/// <summary>
	/// Devuelve un config dependiendo del id. Por ejemplo para obtener la version RELEASE de la configuración
	/// debemos buscar un id que diga RELEASE
	/// 
	/// Este método se usa en la misma plataforma para localizar un tipo de A/B Testing dentro de una submuestra. Si la
	/// muestra se activa el config escogido es cargado pero miestras no lo está la versión por defecto será cargada , es decir
	/// la que tenga el id de RELEASE. 
	/// </summary>
	/// <param name="configId"></param>
	/// <param name="useDefaultIfDoesNotExist"></param>
	/// <returns></returns>
	public ABTestConfigItem GetABTestConfig(string configId, bool useDefaultIfDoesNotExist = true)
	{
		// A null or empty id falls back to the default config, or null when fallback is off.
		if (String.IsNullOrEmpty(configId))
		{
			return useDefaultIfDoesNotExist ? GetDefaultPaymentsConfig() : null;
		}
			
		// Matching ignores case: "release" matches an entry with id "Release".
		string configIdUpper = configId.ToUpper();
		ABTestConfigItem paymentsConfig = null;

		// With no config or no configABTest this returns null even when fallback is requested.
		if (config != null && config.configABTest != null)
		{
			for (int p = 0; p < config.configABTest.Length; p++)
			{
				if (!String.IsNullOrEmpty(config.configABTest[p].id) && configIdUpper == config.configABTest[p].id.ToUpper())
				{
					paymentsConfig = config.configABTest[p];

					Debug.Log(String.Format("[PaymentsConfigAsset] Using config {0}", configIdUpper));
					break;
				}
			}

			if (paymentsConfig == null)
			{
				Debug.LogWarning(String.Format("[PaymentsConfigAsset] PaymentsConfig {0} does not exist", configIdUpper));
			
				// Cargamos la versión por defecto
				if (useDefaultIfDoesNotExist)
				{
					// GetDefaultPaymentsConfig calls back in with fallback off, so a missing
					// default ends in null, not endless recursion.
					paymentsConfig = GetDefaultPaymentsConfig();
				}
			}
		}

		return paymentsConfig;
	}

	/// <summary>
	/// Vuelta al config de origen , al id origen de RELEASE por defecto
	/// </summary>
	/// <returns></returns>
	public ABTestConfigItem GetDefaultPaymentsConfig()
	{
		return GetABTestConfig(config.defaultConfigId, false);
	}


	public void ImportFromLocalConfig()
	{
		// NPE
		if (localConfig == null)
		{
			Debug.LogWarning("[PaymentsConfig] localConfig == NULL");
			return;
		}
		string paymentsConfigJSON = localConfig.text;
		
		ImportFromJsonString(paymentsConfigJSON);
	}

	/// <summary>
	/// Importa una string json al config asset
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	public bool ImportFromJsonString(string json)
	{
		PaymentsConfig paymentsConfig;
		try
		{
			// Only JsonException is caught; on failure config keeps its previous value.
			paymentsConfig = JsonMapper.ToObject<PaymentsConfig>(json);
		}
		catch (JsonException exception)
		{
			Debug.LogWarning(String.Format("[PaymentsConfig] {0}", exception.Message));
			return false;
		}
		config = paymentsConfig;

		return true;
	}


	public void SaveAsJson(String path)
	{
		StringBuilder stringBuilder = new StringBuilder();
		JsonWriter writer = new JsonWriter(stringBuilder);
		writer.PrettyPrint = true;
		JsonMapper.ToJson(config, writer);

		// The comment header goes before the JSON body, so the file does not start with the JSON
		// text.
		string jsonString = PAYMENTSCONFIG_JSON_HEADER + stringBuilder.ToString();
		
		
		IOUtils.WriteFile(path, jsonString);
	}
}
