/*
 * Resolves the server URLs and configuration file names the game loads, choosing between the fixed
 * values in AppDefinitions and debug overrides. Each getter follows the same path: when
 * DebugManager's debug mode is active, it asks DebugManager for a parameter named by one of the
 * key constants below. If that parameter is null or empty it falls back to the AppDefinitions
 * value, and it logs the result. Outside debug mode it returns the AppDefinitions value directly
 * and never reads debug parameters or logs.
 */
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

public static class JsonSource
{
	/// <summary>
	/// Keys passed to DebugManager.GetDebugParam; each has the same text as the name of the
	/// AppDefinitions field it overrides.
	/// </summary>
	public const string CUSTOM_SERVER_ROOT_URL = "SERVER_ROOT_URL";
	public const string CUSTOM_HOME_COLLECTION_SERVER_URL = "HOME_COLLECTION_SERVER_URL";
	
	public const string CUSTOM_PAYMENTS_JSON_NAME = "PAYMENTS_JSON_NAME";
	public const string CUSTOM_GAME_CONFIG_JSON_NAME = "GAME_CONFIG_JSON_NAME";
	public const string CUSTOM_ADS_CONFIG_JSON_NAME = "ADS_CONFIG_JSON_NAME";
	public const string CUSTOM_HOME_COLLECTION_JSON_NAME = "HOME_COLLECTION_JSON_NAME";

	#region URL
	public static string GetServerRootUrl() 
	{
		string serverRootUrl;
		// Overrides are only looked up while debug is active, so release behaviour depends solely
		// on AppDefinitions.
		if (DebugManager.Instance.activeDebug) {
			serverRootUrl = DebugManager.Instance.GetDebugParam(CUSTOM_SERVER_ROOT_URL);
			// A missing or blank override falls back to the default; for example, an empty
			// SERVER_ROOT_URL parameter yields AppDefinitions.SERVER_ROOT_URL rather than an empty
			// URL.
			if (string.IsNullOrEmpty(serverRootUrl)) {
				serverRootUrl = AppDefinitions.SERVER_ROOT_URL;
			}
			Debug.Log("[JsonSource] Server url root: " + serverRootUrl);
		} else {
			serverRootUrl = AppDefinitions.SERVER_ROOT_URL;
		}

		return serverRootUrl;
	}

	public static string GetHomeCollectionServerUrl() 
	{
		string serverRootUrl;
		if (DebugManager.Instance.activeDebug) {
			serverRootUrl = DebugManager.Instance.GetDebugParam(CUSTOM_HOME_COLLECTION_SERVER_URL);
			if (string.IsNullOrEmpty(serverRootUrl)) {
				serverRootUrl = AppDefinitions.HOME_COLLECTION_SERVER_URL;
			}
			Debug.Log("[JsonSource] Server url root: " + serverRootUrl);
		} else {
			serverRootUrl = AppDefinitions.HOME_COLLECTION_SERVER_URL;
		}
		
		return serverRootUrl;
	}
	#endregion

	#region Json
	/// <summary>
	/// Works like the URL getters: a non-empty debug parameter wins, and otherwise the
	/// AppDefinitions name is used.
	/// </summary>
	public static string GetPaymentsConfigFileName() 
	{
		string fileName;
		if (DebugManager.Instance.activeDebug) {
			fileName = DebugManager.Instance.GetDebugParam(CUSTOM_PAYMENTS_JSON_NAME);
			if (string.IsNullOrEmpty(fileName)) {
				fileName = AppDefinitions.PAYMENTS_JSON_NAME;
			}
			Debug.Log("[JsonSource] Payments Config file: " + fileName);
		} else {
			fileName = AppDefinitions.PAYMENTS_JSON_NAME;
		}
		
		return fileName;
	}

	public static string GetGameConfigFileName() 
	{
		string fileName;
		if (DebugManager.Instance.activeDebug) {
			fileName = DebugManager.Instance.GetDebugParam(CUSTOM_GAME_CONFIG_JSON_NAME);
			if (string.IsNullOrEmpty(fileName)) {
				fileName = AppDefinitions.GAME_CONFIG_JSON_NAME;
			}
			Debug.Log("[JsonSource] Game Config file: " + fileName);
		} else {
			fileName = AppDefinitions.GAME_CONFIG_JSON_NAME;
		}
		
		return fileName;
	}

	public static string GetAdsConfigFileName()
	{
		string fileName;
		if (DebugManager.Instance.activeDebug) {
			fileName = DebugManager.Instance.GetDebugParam(CUSTOM_ADS_CONFIG_JSON_NAME);
			if (string.IsNullOrEmpty(fileName)) {
				fileName = AppDefinitions.ADS_CONFIG_JSON_NAME;
			}
			Debug.Log("[JsonSource] Ads Config file: " + fileName);
		} else {
			fileName = AppDefinitions.ADS_CONFIG_JSON_NAME;
		}
		
		return fileName;	
	}

	public static string GetHomeCollectionFileName()
	{
		string fileName;
		if (DebugManager.Instance.activeDebug) {
			fileName = DebugManager.Instance.GetDebugParam(CUSTOM_HOME_COLLECTION_JSON_NAME);
			if (string.IsNullOrEmpty(fileName)) {
				fileName = AppDefinitions.HOME_COLLECTION_JSON_NAME;
			}
			Debug.Log("[JsonSource] Ads Config file: " + fileName);
		} else {
			fileName = AppDefinitions.HOME_COLLECTION_JSON_NAME;
		}
		
		return fileName;	
	}
	#endregion
}
