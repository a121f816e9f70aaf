/*
 * Shows a promo image on a UI button and opens url when the button is pushed. The image comes
 * either from a fresh download or from the texture cached by HomeCollectionManager. Both paths end
 * in ImageLoadedCallback, which caches the texture, builds the sprite and raises OnImageLoaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class PopupPromoButton : MonoBehaviour {
	public delegate void OnImageLoad();
	public event OnImageLoad OnImageLoaded;

	public string url;
	public bool imageDowloaded;
	public Image buttonImage;

	private Rect _rect;
	private Vector2 _pivot;
	
	public void LoadButtonImage(string imageUrl)
	{
		if(HomeCollectionManager.Instance.ShouldRefreshIngamePromoTextures())
		{
			Texture2DLoaderManager.Instance.GetTexture(imageUrl, HomeCollectionManager.Instance.GetImagesVersion(), ImageLoadedCallback);
		}
		else
		{
			ImageLoadedCallback(false, HomeCollectionManager.Instance.GetIngamePopupTexture());
		}

		return;
	}


	public void ButtonPushed()
	{
		Application.OpenURL(this.url);
	}

	public void ImageLoadedCallback(bool error, Texture2D texture)
	{
		// On an error or a null texture, the sprite, the flag and the event are all left
		// untouched.
		if(!error && texture != null)
		{
			HomeCollectionManager.Instance.SetIngamePopupTexture(texture);
			
			_rect = new Rect(0, 0, texture.width, texture.height);
			_pivot = new Vector2(0.5f, 0.5f);
			
			buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
			
			imageDowloaded = true;
			SendOnImageLoaded();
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
