/*
 * Rewarded-video lock panel: LockControllerScene instantiates it, then fills it with SetImage,
 * SetPrice, SetPurchaseBtnAnimationEnabled and SetLoadingEnabled(false). Its two actions route
 * back to that controller, one to show a rewarded video and one to start the purchase. Every
 * setter does nothing when its target reference is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockSceneVideoMode : LockBase
{
    [RedNull]
    public Image purchaseImage;

	[RedNull]
    public Button purchaseButton;

	[RedNull]
    public Button rewardedVideoButton;

    [RedNull]
    public Text priceTxt;

    [RedNull]
    public Animator purchaseButtonAnimator;
    [RedNull]
    public string purchaseButtonAnimState = "TurnOn";

    [RedNull]
    public GameObject loadingObject;

    public void SetImage(Texture2D tex)
    {
        if (purchaseImage != null)
        {
            // Wraps the whole texture in a centre-pivoted sprite; a null texture throws on
            // tex.width.
            purchaseImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void SetImage(Sprite sprite)
    {
        if(purchaseImage != null){
            purchaseImage.sprite = sprite;
        }
    }

    public void SetPrice(string t)
    {
        if(priceTxt != null){
            priceTxt.text = t;
        }
    }

    public void SetLoadingEnabled(bool enabled){
        if (loadingObject != null)
        {
            loadingObject.SetActive(enabled);
        }
    }

    public void SetPurchaseBtnAnimationEnabled()
    {
        if (purchaseButtonAnimator != null)
        {
            // Plays the state named by purchaseButtonAnimState, "TurnOn" unless changed in the
            // inspector.
            purchaseButtonAnimator.Play(purchaseButtonAnimState);
        }
    }

    public void DoActionRewardedVideo()
    {
        LockControllerScene lockControllerScene = lockController as LockControllerScene;

        if (lockControllerScene == null)
        {
            Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
            return;
        }

        lockControllerScene.DoActionShowRewardedVideo();
    }

    public void DoActionDoPurchase ()
    {
		LockControllerScene lockControllerScene = lockController as LockControllerScene;

        if (lockControllerScene == null)
        {
            Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
            return;
        }

        // The controller starts the purchase, shows the loading object and, if the transaction
        // fails, hides it and opens the shop error popup.
        lockControllerScene.DoActionDoPurchase();
	}
}
