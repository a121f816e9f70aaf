/*
 * Downloads textures by URL with WWW in coroutines and passes each result to a callback, either
 * alone or with a button GameObject passed back unchanged. The path is stored in _path before the
 * coroutine starts and is read when the coroutine begins. Stop ends every pending download, so
 * their callbacks never run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class RemoteTextureManager : SingletonGameObject<RemoteTextureManager>
{
	private string _path;

	public delegate void loadedTexture(Texture2D texture, bool isError);
	public delegate void loadedTextureForButton(Texture2D texture, bool isError, GameObject button);

	#region Initialization	
	public override void Initialize()
	{

	}
	#endregion


	public void LoadTexture(string path, loadedTexture callback)
	{
		_path = path;

		StartCoroutine("LoadTex",callback);
	}
	
    public void GetTexture(string path, loadedTexture callback)
    {
		_path = path;

		StartCoroutine("LoadTex",callback);
    }

	public void GetTextureForButton(string path, loadedTextureForButton callback, GameObject button)
	{
		_path = path;
		
		StartCoroutine (LoadTexForButton(callback, button));
	}

	private IEnumerator LoadTex(loadedTexture callback)
	{	            
			// Yielding the WWW object suspends the coroutine until the download finishes or fails.
			WWW	www = new WWW(_path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
			{
				// On a download error, the callback receives a null texture and true.
				callback(null, true);
                Debug.Log("Load TExError: " + www.error);
            }
			else
			{
				Debug.Log("Load TEx2 " + www.texture);
				Texture2D texCar = null;
				// The 512x512 DXT5 texture is only a starting point; LoadImageIntoTexture replaces
				// its size and contents with the downloaded image.
				texCar = new Texture2D(512,512,TextureFormat.DXT5,false);
				texCar.filterMode = FilterMode.Bilinear;
				texCar.wrapMode = TextureWrapMode.Clamp;
				www.LoadImageIntoTexture(texCar);
				if (texCar == null)
				{
					Debug.Log ("Can't find texCar");

					callback(null, true);

				}
				else 
				{
					Debug.Log ("Find texCar");
				}

				texCar.Apply();
				callback(texCar, false);
            }
        	// The WWW object is disposed after the callback has run, on both the error and the
        	// success path.
        	www.Dispose();

    }

	private IEnumerator LoadTexForButton(loadedTextureForButton callback, GameObject button)
	{	            
				WWW www = new WWW(_path);

				
	
			yield return www;
			
            if (!string.IsNullOrEmpty(www.error))
			{
				callback(null, true, button);
                Debug.Log("Load TExError: " + www.error);
            }
			else
			{
				Texture2D texCar = null;

					texCar = new Texture2D(512,512,TextureFormat.DXT5,false);
					www.LoadImageIntoTexture(texCar);

				if (texCar == null)
				{
					Debug.Log ("Can't find texCar");
					
					callback(null, true,button);
				}
				else 
				{
					Debug.Log ("Find texCar");
				}


				texCar.Apply();
				
				// The button given to GetTextureForButton comes back with the texture, so the
				// caller can tell which button the texture belongs to.
				callback(texCar, false ,button);
            }
        	www.Dispose();
	}

	
	
	public void Stop()
	{
		StopAllCoroutines();
	}
	
}
