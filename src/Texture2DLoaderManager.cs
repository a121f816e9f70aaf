using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// Downloads textures through RemoteTextureManager and keeps them in memory by url and version.
/// </summary>
public class Texture2DLoaderManager : SingletonGameObject<Texture2DLoaderManager>
{
	public delegate void Texture2DLoaded(bool isError, Texture2D texture);

	private Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();

	public void GetTexture(string path, string version, Texture2DLoaded callback)
	{
		string key = path + "#" + version;
		Texture2D cached;
		// A texture destroyed by its user compares to null and is downloaded again.
		if (_cache.TryGetValue(key, out cached) && cached != null)
		{
			callback(false, cached);
			return;
		}

		SingletonGameObject<RemoteTextureManager>.Instance.GetTexture(path, delegate(Texture2D texture, bool isError)
		{
			if (!isError && texture != null)
			{
				_cache[key] = texture;
			}
			callback(isError, texture);
		});
	}
}
