using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.PopUpsManager;
using LitJson;
using UnityEngine;

public class LockControllerScene : LockController
{
    [Debug]
    public AppLockManager appLockManager;
    [RedNull]
    public LockScenePurchaseMode lockPurchasePrefab;

    [RedNull]
    public LockSceneVideoMode lockVideoPrefab;

    [RedNull]
    public Transform lockScenePlaceholder;

    public LockModeEnum LockMode
    {
        get
        {
            return _lockMode;
        }
    }

    [Debug]
    public LockScenePurchaseMode _lockScenePurchaseModeInstance;

    [Debug]
    public LockSceneVideoMode _lockSceneVideoModeInstance;

    public PurchasePopupDefs popupIdForRewardedVideo = PurchasePopupDefs.SUPER_ALL;

    private bool _waitingForPopupManager;

    private Texture2D _texForPopup;

    private PopUpsSource _popupManager;

    private LockModeEnum _lockMode;

    private PaymentInfo _currentPaymentInfo;

	protected override void Start()
	{
		base.Start();

        appLockManager = lockManager as AppLockManager;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

        if(SingletonGameObject<PaymentsManager>.exists){
            SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished -= HandleRequestPopupInfo;
            SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= HandleOnTransactionFailed;
        }

        if (_lockScenePurchaseModeInstance != null)
        {
            Destroy(_lockScenePurchaseModeInstance.gameObject);
        }

		if (_lockSceneVideoModeInstance != null)
		{
			Destroy (_lockSceneVideoModeInstance.gameObject);
		}

        appLockManager = null;
        _popupManager = null;
        _texForPopup = null;
        _currentPaymentInfo = null;
    }

	void Update()
	{
		if (_waitingForPopupManager && 
            !ArePopupsActive())
		{
			switch (_lockMode) 
			{
			    case LockModeEnum.PURCHASE_LOCK:
			    {
				    InstantiateLockPurchaseMode ();

				    break;
			    }

			    case LockModeEnum.VIDEO_LOCK:
			    {
				    InstantiateLockRewardedVideo ();
			        break;
			    }
			}

            _waitingForPopupManager = false;

            #if UNITY_EDITOR
            Debug.Log("[LockControllerScene] Update");
            #endif
		}
	}

    private bool ArePopupsActive()
    {
        if(_popupManager == null){
            _popupManager = SingletonGameObject<MainGUI>.Instance.popupSource;
        }

        if(_popupManager != null){
            return _popupManager.IsPopupActive;
        }

        return false;
    }

	public override void Lock ()
	{
        if (appLockManager == null)
        {
            appLockManager = lockManager as AppLockManager;
        }

        switch (appLockManager.LockMode)
        {
            case LockModeEnum.PURCHASE_LOCK:
                {
                    LockPurchaseMode();
                    break;
                }

            case LockModeEnum.VIDEO_LOCK:
                {
                    LockVideoMode();
                    break;
                }
        }
	}

    private void LockPurchaseMode()
    { 
        _lockMode = LockModeEnum.PURCHASE_LOCK;

        if (!_locked)
        {
            InstantiateLockPurchaseMode();
        }
    }

	private void InstantiateLockPurchaseMode()
	{
        if(ArePopupsActive()){
            _waitingForPopupManager = true;
            return;
        }

        if (!AmIPurchased())
		{
            if (_lockScenePurchaseModeInstance != null)
            {
                Destroy(_lockScenePurchaseModeInstance.gameObject);
            }

			_lockScenePurchaseModeInstance = Instantiate<LockScenePurchaseMode> (lockPurchasePrefab, Vector3.zero, Quaternion.identity);
			_lockScenePurchaseModeInstance.lockController = this;
			_lockScenePurchaseModeInstance.transform.SetParent (lockScenePlaceholder, true);
			_lockScenePurchaseModeInstance.transform.localScale = Vector3.one;

			_locked = true;

            appLockManager.InvokeOnUpdateMainLock();
		}

        _waitingForPopupManager = false;
	}

	public override void Unlock ()
	{
        Debug.Log("[LockControllerScene] Unlock");

		if(_locked)
		{
            if (_lockScenePurchaseModeInstance != null)
            {
                Destroy(_lockScenePurchaseModeInstance.gameObject);
            }

            if (_lockSceneVideoModeInstance != null)
            {
                Destroy(_lockSceneVideoModeInstance.gameObject);
            }

            _texForPopup = null;
            _currentPaymentInfo = null;
            _waitingForPopupManager = false;
			_locked = false;
            appLockManager.InvokeOnUpdateMainLock ();
		}
	}

    private void LockVideoMode()
    {
        _lockMode = LockModeEnum.VIDEO_LOCK;
        SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished -= HandleRequestPopupInfo;
        SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished += HandleRequestPopupInfo;
        SingletonGameObject<PaymentsManager>.Instance.RequestPopUpInfo(popupIdForRewardedVideo);
    }

    private void HandleRequestPopupInfo(System.Collections.Generic.List<PaymentInfo> popupInfoList)
    {
        SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished -= HandleRequestPopupInfo;

        if(popupInfoList == null || popupInfoList.Count == 0){
            Debug.LogWarning("[LockControllerScene] RequestPopupInfo response with 0 PopupInfo -> Using PurchaseMode");
            LockPurchaseMode();
        }else{
            _currentPaymentInfo = popupInfoList[0];
            SingletonGameObject<RemoteTextureManager>.Instance.GetTexture(_currentPaymentInfo.imagePath, HandleRemoteTextureDownload);
        }
    }

    void HandleRemoteTextureDownload(Texture2D tex, bool isError)
    {
        if(isError){
            Debug.LogWarning("[LockControllerScene] RemoteTexture Error -> Using PurchaseMode");
            LockPurchaseMode();
        }else{
            _texForPopup = tex;
            InstantiateLockRewardedVideo();
        }
    }

    private void InstantiateLockRewardedVideo()
    {
        if(ArePopupsActive()){
            _waitingForPopupManager = true;
            return;
        }

        if (!AmIPurchased())
        {
            if (_lockSceneVideoModeInstance != null)
            {
                Destroy(_lockSceneVideoModeInstance.gameObject);
            }

            _lockSceneVideoModeInstance = Instantiate<LockSceneVideoMode>(lockVideoPrefab, Vector3.zero, Quaternion.identity);
            _lockSceneVideoModeInstance.lockController = this;
            _lockSceneVideoModeInstance.transform.SetParent(lockScenePlaceholder, false);
            _lockSceneVideoModeInstance.transform.localScale = Vector3.one;
            _lockSceneVideoModeInstance.SetImage(_texForPopup);

            _lockSceneVideoModeInstance.SetPrice(_currentPaymentInfo.price);
            _lockSceneVideoModeInstance.SetPurchaseBtnAnimationEnabled();
            _lockSceneVideoModeInstance.SetLoadingEnabled(false);

            _locked = true;

            appLockManager.InvokeOnUpdateMainLock();
        }

        _waitingForPopupManager = false;
    }

    public void DoActionShowRewardedVideo()
    {
        #if UNITY_EDITOR
        Debug.Log("[LockControllerScene] DoActionShowRewardedVideo");
        #endif

        if (appLockManager == null)
        {
            appLockManager = lockManager as AppLockManager;
        }

        appLockManager.DoActionShowRewardedVideo(this);
    }

    public void DoActionShowStore()
	{
        if (appLockManager == null)
        {
            appLockManager = lockManager as AppLockManager;
        }

        appLockManager.DoActionShowStore(this);
	}

    public void DoActionDoPurchase()
    {
        string purchaseIDKey = PurchaseUtils.GetPurchaseId(PurchaseDefs.SUPER_ALL);
        SingletonGameObject<PaymentsManager>.Instance.PurchaseProduct(purchaseIDKey);

        if (_lockSceneVideoModeInstance != null)
        {
            _lockSceneVideoModeInstance.SetLoadingEnabled(true);
        }

        SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= HandleOnTransactionFailed;
        SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed += HandleOnTransactionFailed;
    }

    void HandleOnTransactionFailed()
    {
        SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= HandleOnTransactionFailed;

        if(_lockSceneVideoModeInstance != null){
            _lockSceneVideoModeInstance.SetLoadingEnabled(false);
            ShowStoreError();
        }
    }

    private void ShowStoreError()
    {
        SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.SHOP_ERROR);
    }
}
