/*
 * Initialize starts a download of the config from the server URL and file name that JsonSource
 * gives. It merges the config's images version and its scheme-to-app-id entries into this object.
 * It also caches one popup texture and tags it with the images version that was current when it
 * was set. Until a config arrives, the version is empty and no app ids are known.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Reads the home collection config (images version, apps by scheme) from the content server and
/// keeps the in-game popup promo texture for the current images version.
/// </summary>
public class HomeCollectionManager : SingletonGameObject<HomeCollectionManager>
{
	/// <summary>
	/// One entry of the config's apps list, which LitJson fills by field name.
	/// </summary>
	[Serializable]
	private class HomeCollectionApp
	{
		public string scheme;
		public string appId;
	}

	[Serializable]
	private class HomeCollectionConfig
	{
		public string imagesVersion;
		public List<HomeCollectionApp> apps;
	}

	/// <summary>
	/// A texture set before any config arrives is tagged with this empty version.
	/// </summary>
	private string _imagesVersion = string.Empty;
	private Dictionary<string, string> _appIds = new Dictionary<string, string>();
	private Texture2D _popupTexture;
	private string _popupTextureVersion;

	public override void Initialize()
	{
		StartCoroutine(LoadConfig(JsonSource.GetHomeCollectionServerUrl() + "/" + JsonSource.GetHomeCollectionFileName()));
	}

	// A manager that the scene holds initializes, and so starts loading its config, when the scene starts it.
	void Start()
	{
		HomeCollectionManager instance = Instance;
	}

	private IEnumerator LoadConfig(string url)
	{
		// The coroutine waits for the download. Errors are logged, not thrown, and the request is
		// disposed after either branch.
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("[HomeCollectionManager] Config not loaded from " + url + ": " + www.error);
		}
		else
		{
			try
			{
				// A parse error, or a null config that makes ApplyConfig throw, is caught below,
				// and the earlier values are kept.
				ApplyConfig(JsonMapper.ToObject<HomeCollectionConfig>(Encoding.UTF8.GetString(www.bytes)));
			}
			catch (Exception e)
			{
				Debug.LogWarning("[HomeCollectionManager] Bad config " + url + ": " + e.Message);
			}
		}
		www.Dispose();
	}

	private void ApplyConfig(HomeCollectionConfig config)
	{
		// Merges rather than replaces: a missing version keeps the current one, entries without a
		// scheme are skipped, a repeated scheme keeps its last appId, and schemes absent from this
		// config keep their old ids.
		if (!string.IsNullOrEmpty(config.imagesVersion))
		{
			_imagesVersion = config.imagesVersion;
		}
		if (config.apps != null)
		{
			for (int i = 0; i < config.apps.Count; i++)
			{
				if (config.apps[i] != null && !string.IsNullOrEmpty(config.apps[i].scheme))
				{
					_appIds[config.apps[i].scheme] = config.apps[i].appId;
				}
			}
		}
	}

	public string GetImagesVersion()
	{
		return _imagesVersion;
	}

	public bool ShouldRefreshIngamePromoTextures()
	{
		// True when no texture is cached, or when the cached one was tagged with another version,
		// for example set under "3" while the config now says "4".
		return _popupTexture == null || _popupTextureVersion != _imagesVersion;
	}

	public Texture2D GetIngamePopupTexture()
	{
		return _popupTexture;
	}

	public void SetIngamePopupTexture(Texture2D texture)
	{
		_popupTexture = texture;
		// A later config with a new version makes ShouldRefreshIngamePromoTextures true again.
		_popupTextureVersion = _imagesVersion;
	}

	public string AppIdForScheme(string scheme)
	{
		string appId;
		// A null scheme answers null, like an unknown one. A known scheme may still map to null
		// when its appId was absent.
		if (scheme != null && _appIds.TryGetValue(scheme, out appId))
		{
			return appId;
		}
		return null;
	}
}
