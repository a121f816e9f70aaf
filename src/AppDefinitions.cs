using UnityEngine;

/// <summary>
/// Esta clase define los valores hardcoded que tiene que tener el juego.
/// </summary>
public static class AppDefinitions 
{	
	// Version actual
	public const string CURRENT_BUNDLE_VERSION = "1.0.0";
	public const string CURRENT_IOS_BUNDLE_VERSION = "1.0.6";
	public const string CURRENT_ANDROID_BUNDLE_VERSION = "1.0.6";
	/// <summary>
	/// Unlike the const versions above, this is static readonly, so code in other assemblies reads
	/// it at run time instead of copying the value in when compiled.
	/// </summary>
	public static readonly string CURRENT_PAYMENTS_VERSION = "20151120";

	// Url del server
	public static readonly string SERVER_ROOT_URL = "http://content.example/MRG";
	public static readonly string HOME_COLLECTION_SERVER_URL = "http://content.example/HomeCollection/MRG";


	// Archivo de configuracion del juego
	public static readonly string PAYMENTS_JSON_NAME = "paymentsConfig.json";
	/// <summary>
	/// These names are defaults; JsonSource returns them unless a debug param overrides them.
	/// </summary>
	public static readonly string GAME_CONFIG_JSON_NAME = "gameConfig.json";
	public static readonly string ADS_CONFIG_JSON_NAME = "adsConfiguration.json";
	public static readonly string HOME_COLLECTION_JSON_NAME = "homeCollectionConfig.json";

	// Valores que definen los numeros iniciales de elementos del juego
	public const int INIT_USER_POINTS = 100;
	public const int MAX_USER_POINTS = 999;

	// Urls para la opcion de RATE
	public const string IOS_URL_RATE 	 = "https://itunes.apple.com/us/app/my-rockstar-girls/idYOUR_APP_STORE_ID?l=es&ls=1&mt=8";
	public const string ANDROID_URL_RATE = "https://play.google.com/store/apps/details?id=com.elvetec.mrg";

	// Clave de la licencia para Android
	public const string ANDROID_LICENSE_KEY = "YOUR_ANDROID_LICENSE_KEY";

}
