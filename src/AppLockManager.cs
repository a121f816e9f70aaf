/*
 * Keeps parallel lists of registered lock controllers, each with its scene's lock config, trigger
 * and a done flag. Update ticks the triggers and HandleSceneEvent passes them events; both then
 * call CheckLock, which locks a controller at most once and only when its scene is unpurchased.
 * PaymentsManager transaction and restore events unlock every registered controller whose scene is
 * purchased, and a finished rewarded video unlocks one controller. DoActionShowStore requests
 * popup info and opens the store when the reply arrives, unless the controller was unregistered
 * first.
 */
using System;
using System.Collections.Generic;
using AdsService;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// Gives every registered LockController the trigger its scene's LockConfigItem names (active A/B
/// config of the payments config), ticks it, feeds it the scene's events and locks the controller
/// once when it fires and the scene is not purchased. A completed purchase unlocks what it buys.
/// </summary>
public class AppLockManager : SingletonGameObject<AppLockManager>
{
    public delegate void OnUpdateMainLockDelegate();
    /// <summary>
    /// Raised only by InvokeOnUpdateMainLock, whose null check skips it when nobody is listening.
    /// </summary>
    public event OnUpdateMainLockDelegate OnUpdateMainLock;

    /// <summary>
    /// Opens the store popup; found in the scene when not assigned.
    /// </summary>
    public PaymentPopUpManager paymentPopUpManager;

    // One entry per registered controller, same index in each list.
    private List<LockController> _controllers = new List<LockController>();
    private List<LockConfigItem> _configs = new List<LockConfigItem>();
    private List<LockSceneTriggerBase> _triggers = new List<LockSceneTriggerBase>();
    /// <summary>
    /// True once an entry has locked, was already purchased when its trigger fired, or never got a
    /// trigger, so Update and HandleSceneEvent never call a null trigger.
    /// </summary>
    private List<bool> _lockDone = new List<bool>();

    /// <summary>
    /// Set from the config at each Register that finds one, and again when CheckLock locks, so it
    /// holds the mode of the latest of those.
    /// </summary>
    private LockModeEnum _lockMode;
    /// <summary>
    /// The controller waiting for a store popup reply; it is cleared when the reply is handled or
    /// when the controller unregisters.
    /// </summary>
    private LockControllerScene _storeController;

    public LockModeEnum LockMode
    {
        get
        {
            return _lockMode;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // These subscriptions are undone in OnDestroy when a PaymentsManager still exists.
        SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += HandleTransactionCompleted;
        SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += HandleRestoreProductCompleted;
    }

    private void OnDestroy()
    {
        if (SingletonGameObject<PaymentsManager>.exists)
        {
            SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= HandleTransactionCompleted;
            SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= HandleRestoreProductCompleted;
            // Also drops a pending store reply handler; removing a handler that is not subscribed
            // has no effect.
            SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished -= HandleStorePopupInfo;
        }
    }

    public void Register(LockController controller)
    {
        // Null and already registered controllers are ignored, so each controller has one entry.
        if (controller == null || _controllers.Contains(controller))
        {
            return;
        }

        LockConfigItem config = GetLockConfig(controller.sceneId);
        LockSceneTriggerBase trigger = null;

        if (config == null)
        {
            Debug.LogWarning("[AppLockManager] No lock config for scene " + controller.sceneId + ": it never locks");
        }
        else
        {
            _lockMode = config.lockMode;

            try
            {
                // A KeyNotFoundException from the trigger factory leaves trigger null, the same as
                // a missing config.
                trigger = LockSceneTriggerFactory.GetLockSceneTrigger(controller.sceneId, config.sceneTargetTriggerMode, new LockTriggerData(config.lockTargetTriggerTime, config.customParameters));
            }
            catch (KeyNotFoundException)
            {
                Debug.LogWarning("[AppLockManager] Lock config of scene " + controller.sceneId + " misses a custom parameter: it never locks");
            }
        }

        // All four lists grow together, keeping one index per controller. Example: with no config,
        // trigger is null and _lockDone is true, so the entry is never ticked.
        _controllers.Add(controller);
        _configs.Add(config);
        _triggers.Add(trigger);
        _lockDone.Add(trigger == null);
    }

    public void Unregister(LockController controller)
    {
        int index = _controllers.IndexOf(controller);

        if (index >= 0)
        {
            // Removed at the same index from all four lists, so the remaining entries stay
            // aligned.
            _controllers.RemoveAt(index);
            _configs.RemoveAt(index);
            _triggers.RemoveAt(index);
            _lockDone.RemoveAt(index);
        }

        // Clears any pending store request, so a later reply opens nothing.
        if (_storeController == controller)
        {
            _storeController = null;
        }
    }

    private void Update()
    {
        for (int i = 0; i < _triggers.Count; i++)
        {
            if (!_lockDone[i])
            {
                _triggers[i].Update();
                CheckLock(i);
            }
        }
    }

    /// <summary>
    /// Scene.HandleSceneEvent hands every scene event here.
    /// </summary>
    public void HandleSceneEvent(SceneEventData sceneEventData)
    {
        for (int i = 0; i < _triggers.Count; i++)
        {
            if (!_lockDone[i])
            {
                _triggers[i].HandleSceneEvent(sceneEventData);
                CheckLock(i);
            }
        }
    }

    private void CheckLock(int index)
    {
        // HasToLock is polled after every tick and every event until it returns true.
        if (!_triggers[index].HasToLock())
        {
            return;
        }

        // Lock once: a purchased scene is never locked, and a later unlock is not undone.
        _lockDone[index] = true;
        LockController controller = _controllers[index];

        // A scene purchased by then is only marked done and never locked. An unpurchased scene
        // first sets the lock mode from its own config, then locks.
        if (!controller.IsScenePurchased())
        {
            _lockMode = _configs[index].lockMode;
            controller.Lock();
        }
    }

    public void InvokeOnUpdateMainLock()
    {
        if (OnUpdateMainLock != null)
        {
            OnUpdateMainLock();
        }
    }

    public void DoActionShowStore(LockControllerScene lockController)
    {
        _storeController = lockController;

        PaymentsManager paymentsManager = SingletonGameObject<PaymentsManager>.Instance;
        // Removing the handler before adding it keeps a single subscription, however many times
        // the store is requested.
        paymentsManager.OnRequestPopUpInfoFinished -= HandleStorePopupInfo;
        paymentsManager.OnRequestPopUpInfoFinished += HandleStorePopupInfo;
        paymentsManager.RequestPopUpInfo(GetScenePopup(lockController.sceneId));
    }

    private void HandleStorePopupInfo(List<PaymentInfo> popupInfoList)
    {
        // Unsubscribes on the first reply, so each request opens at most one store.
        SingletonGameObject<PaymentsManager>.Instance.OnRequestPopUpInfoFinished -= HandleStorePopupInfo;

        if (_storeController == null)
        {
            return;
        }

        _storeController = null;

        if (paymentPopUpManager == null)
        {
            // Looked up once and kept in the field for later requests.
            paymentPopUpManager = FindObjectOfType<PaymentPopUpManager>();
        }

        if (paymentPopUpManager == null)
        {
            Debug.LogWarning("[AppLockManager] No PaymentPopUpManager in the scene: the store cannot open");
            return;
        }

        paymentPopUpManager.ShowPopUpStore(popupInfoList);
    }

    public void DoActionShowRewardedVideo(LockControllerScene lockController)
    {
        Ads.ShowRewardedVideo(delegate(bool finished)
        {
            HandleRewardedVideoFinished(lockController, finished);
        });
    }

    private void HandleRewardedVideoFinished(LockControllerScene lockController, bool finished)
    {
        // An unfinished video changes nothing. A finished one adds one video session for the
        // scene, then unlocks it.
        if (!finished)
        {
            Debug.LogWarning("[AppLockManager] Rewarded video not finished: the scene stays locked");
            return;
        }

        if (lockController == null)
        {
            return;
        }

        VideoSessionDataController.AddUserVideoSessionCount(lockController.sceneId, 1);
        lockController.Unlock();
    }

    private void HandleTransactionCompleted()
    {
        UnlockPurchased();
    }

    /// <summary>
    /// A restore is handled the same as a completed transaction, whatever the product id.
    /// </summary>
    private void HandleRestoreProductCompleted(string productId)
    {
        UnlockPurchased();
    }

    private void UnlockPurchased()
    {
        // Iterates over a copy, so any change to _controllers during Unlock cannot shift the loop.
        List<LockController> controllers = new List<LockController>(_controllers);

        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i] != null && controllers[i].IsScenePurchased())
            {
                controllers[i].Unlock();
            }
        }
    }

    private LockConfigItem GetLockConfig(string sceneId)
    {
        // Returns the first entry whose sceneId matches. It returns null when there is no active
        // config, no lockConfig array or no match.
        ABTestConfigItem abTestConfig = SingletonGameObject<PaymentsManager>.Instance.GetActiveABTestConfig();

        if (abTestConfig == null || abTestConfig.lockConfig == null)
        {
            return null;
        }

        for (int i = 0; i < abTestConfig.lockConfig.Length; i++)
        {
            if (abTestConfig.lockConfig[i] != null && abTestConfig.lockConfig[i].sceneId == sceneId)
            {
                return abTestConfig.lockConfig[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The store popup of a scene is the PurchasePopupDefs whose popup id is the scene id.
    /// </summary>
    private static PurchasePopupDefs GetScenePopup(string sceneId)
    {
        // Tries every PurchasePopupDefs value in declaration order and takes the first whose popup
        // id equals the scene id, falling back to NONE.
        foreach (PurchasePopupDefs popup in Enum.GetValues(typeof(PurchasePopupDefs)))
        {
            if (PurchaseUtils.GetPurchasePopupId(popup) == sceneId)
            {
                return popup;
            }
        }

        Debug.LogWarning("[AppLockManager] No store popup for scene " + sceneId);
        return PurchasePopupDefs.NONE;
    }
}
