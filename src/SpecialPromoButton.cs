/*
 * Shows a special promo image on a button. When pushed, it logs the click and tries to launch an
 * installed app, falling back to opening url. LoadButtonImage turns a supplied texture into a
 * full-size, centered sprite and raises OnImageLoaded.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using System.IO;

public class SpecialPromoButton : MonoBehaviour {
	public delegate void OnImageLoad();
	public event OnImageLoad OnImageLoaded;

	[DllImport ("__Internal")]
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	[DllImport ("__Internal")]
	private static extern void UtilIOSPlugin_OpenAppWithUrlScheme(string closedMethod, string urlScheme);

	public string url;
	public string scheme;
	public bool imageDowloaded;
	public Image buttonImage;
	
	private Rect _rect;
	private Vector2 _pivot;

	public void LoadButtonImage(Texture2D texture)
	{
		_rect = new Rect(0, 0, texture.width, texture.height);
		_pivot = new Vector2(0.5f, 0.5f);
		
		buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
		
		imageDowloaded = true;
		SendOnImageLoaded();
	}

	public void ButtonPushed()
	{
		AnalyticsManager.GetInstance().TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction.CLICK, HomeCollectionManager.Instance.AppIdForScheme(scheme));
		
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try
		{
			// scheme is used as the Android package name. getLaunchIntentForPackage returns null
			// when no such app is installed, and an exception thrown before the assignment also
			// leaves launchIntent null; in both cases the url is opened instead.
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[1] {scheme});
			currentActivity.Call("startActivity", launchIntent);
		}
		catch (System.Exception e)
		{
			Debug.Log("Error, Adroid app not installed " + e.Message);
		}
		if(launchIntent == null)
		{
			Application.OpenURL(url);
		}
	}
	
	//Result callback on IOS url scheme clicked
	public void OpenAppWithUrlSchemeCallback ( string response )
	{
		// Boolean.Parse accepts "True" or "False" in any letter case and throws on any other
		// string.
		bool opened = System.Boolean.Parse(response);
		if(!opened)
		{
			Application.OpenURL(url);
		}
	}
	
	public void SendOnImageLoaded()
	{
		if (OnImageLoaded != null)
		{
			OnImageLoaded();
		}
	}
}
