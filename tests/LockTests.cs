/*
 * Exercises the scene lock flow from lock entry to overlay. Each test builds the store GUI with
 * chosen lock entries through Gui, starts one or more lock controllers, advances the engine by
 * frames or seconds, and asserts whether each scene locked and which overlay it shows. Gui must
 * run first: it stores the Scene in _scene, which later steps use to send scene events and to read
 * the payment popup manager's product list. VideoLocked adds a video-mode lock on top of Gui and
 * waits three frames before tests inspect or act on its overlay. Ownership is changed with
 * Store.MarkOwned, and a restore or a repeated purchase is expected to pick it up.
 */
using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.PopUpsManager;
using StoreService;
using UnityEngine;
using Xunit;

public class LockTests : TestKit
{
    /// <summary>
    /// Product id of the whole-catalogue purchase. The tests expect it to be offered after a
    /// scene's own product, and once owned, to unlock scenes that were not bought on their own.
    /// </summary>
    private const string ALL = "com.elvetec.mrg.all";

    /// <summary>
    /// Scene component of the GUI built by the latest Gui call. It is null until Gui runs, so only
    /// tests that call Gui, directly or through VideoLocked, can send events or read products
    /// through it.
    /// </summary>
    private Scene _scene;

    // The store GUI (unpaid store, content stand-in, popups) with the given lock entries.
    private void Gui(params LockConfigItem[] locks)
    {
        _scene = MakeStoreGui().GetComponent<Scene>();
        SetLocks(locks);
        // One frame passes after the locks are set, so the new GUI's components have run before
        // any lock scene starts.
        EngineHost.Step();
    }

    private static PopUpLayer Layer(PopupDefs id)
    {
        // Reads from the MainGUI singleton's popup source, which the store GUI built by Gui
        // provides.
        return SingletonGameObject<MainGUI>.Instance.popupSource.GetPopupLayer(id);
    }

    // A DressUp scene locked in video mode once its popup image has loaded.
    private LockControllerScene VideoLocked()
    {
        Gui(LockEntry("DressUp", LockModeEnum.VIDEO_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 0));
        LockControllerScene lockScene = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        // Three frames are the wait the video tests rely on for the popup image and price to be
        // set on the overlay.
        EngineHost.Run(3);
        return lockScene;
    }

    [Fact]
    public void SceneEventsReachTheTrigger_AndLockTheScene_AStateTriggerIgnoresAnotherScenesState()
    {
        Gui(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.EVENT_TRIGGER, 1, "ActionCount", "3"),
            LockEntry("Catering", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.EVENT_TRIGGER, 0, "CateringSlotState", "secondClient"),
            LockEntry("Backstage", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.EVENT_TRIGGER, 0, "BackstageSlotState", "InstrumentsState"));
        LockControllerScene lockScene = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        LockControllerScene catering = StartLockScene("Catering", PurchaseDefs.SCENE_CATERING);
        LockControllerScene backstage = StartLockScene("Backstage", PurchaseDefs.SCENE_BACKSTAGE);
        // An action count of 2 stays below DressUp's threshold of 3. Even after two seconds the
        // scene stays unlocked, so the entry's value 1 does not lock an EVENT_TRIGGER entry on its
        // own.
        _scene.HandleSceneEvent(new SceneEventDataActionCount(2));
        EngineHost.RunSeconds(2F);
        Assert.False(Locked(lockScene));

        // Only Backstage waits for InstrumentsState; Catering waits for secondClient and must stay
        // unlocked. The following count of 3 meets DressUp's threshold. The asserts run without
        // advancing the engine, so events are expected to lock within the same frame.
        _scene.HandleSceneEvent(new SceneEventDataChangeState("InstrumentsState"));
        _scene.HandleSceneEvent(new SceneEventDataActionCount(3));
        Assert.True(Locked(lockScene));
        Assert.False(Locked(catering));
        Assert.True(Locked(backstage));
    }

    [Fact]
    public void PurchaseMode_ButtonOpensTheStoreWithTheScenesProducts()
    {
        Gui(LockEntry("MakeUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 0));
        LockControllerScene lockScene = StartLockScene("MakeUp", PurchaseDefs.SCENE_MAKEUP);
        // The purchase-mode overlay the controller created for a PURCHASE_LOCK entry is expected
        // to be parented under the controller's placeholder.
        LockScenePurchaseMode overlay = lockScene._lockScenePurchaseModeInstance;
        Assert.Same(lockScene.lockScenePlaceholder, overlay.transform.parent);

        // The overlay's action should open the store with the scene's own product first and the
        // whole catalogue second. Two products select the X2 popup layer.
        overlay.DoAction();
        EngineHost.Step();
        System.Collections.Generic.List<PaymentInfo> products = _scene.GetComponent<PaymentPopUpManager>().GetCurrentProductList();
        Assert.Equal(new[] { "com.elvetec.mrg.makeup", ALL }, new[] { products[0].id, products[1].id });
        Assert.True(Layer(PopupDefs.POPUP_PURCHASE_X2).gameObject.activeSelf);
    }

    [Fact]
    public void VideoMode_ShowsTheDownloadedImageAndPrice()
    {
        LockSceneVideoMode video = VideoLocked()._lockSceneVideoModeInstance;
        Assert.NotNull(video.purchaseImage.sprite);
        Assert.Equal("$4.99", video.priceTxt.text);
        // Layer 0 of the purchase button's animator should be in TurnOn, and the loading object
        // hidden, once the image has loaded.
        Assert.True(video.purchaseButtonAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOn"));
        Assert.False(video.loadingObject.activeSelf);
    }

    [Fact]
    public void RewardedVideo_UnlocksAndCountsOneView()
    {
        LockControllerScene lockScene = VideoLocked();
        // The view count is read before the action so the assertion holds whatever count earlier
        // runs saved for DressUp.
        int views = VideoSessionDataController.GetUserVideoSessionCount("DressUp");
        lockScene._lockSceneVideoModeInstance.DoActionRewardedVideo();
        EngineHost.RunSeconds(1F);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the unlock
        // destroyed the video overlay.
        Assert.True(lockScene._lockSceneVideoModeInstance == null);
        Assert.Equal(views + 1, VideoSessionDataController.GetUserVideoSessionCount("DressUp"));
    }

    [Fact]
    public void PurchaseFromTheVideoOverlay_FailsUnpaid_UnlocksWhenOwned()
    {
        LockControllerScene lockScene = VideoLocked();
        LockSceneVideoMode video = lockScene._lockSceneVideoModeInstance;
        // The loading object shows at once. With the store unpaid, after three frames it hides
        // again and an info popup opens with the store-unavailable message.
        video.DoActionDoPurchase();
        Assert.True(video.loadingObject.activeSelf);
        EngineHost.Run(3);
        Assert.False(video.loadingObject.activeSelf);
        PopUpInfoLayer info = (PopUpInfoLayer)Layer(PopupDefs.POPUP_INFO);
        Assert.True(info.gameObject.activeSelf);
        Assert.StartsWith("The store is not available", info.text.text);

        // After ALL is marked owned, the same purchase call is expected to unlock the scene and
        // destroy the overlay.
        Store.MarkOwned(ALL);
        video.DoActionDoPurchase();
        EngineHost.Run(3);
        Assert.True(lockScene._lockSceneVideoModeInstance == null);
    }

    [Fact]
    public void Unlock_DestroysTheOverlaysAndRaisesTheMainLockUpdate()
    {
        Gui(LockEntry("Concert", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 0));
        LockControllerScene lockScene = StartLockScene("Concert", PurchaseDefs.SCENE_CONCERT);
        LockScenePurchaseMode overlay = lockScene._lockScenePurchaseModeInstance;
        Assert.NotNull(overlay);
        int updates = 0;
        // The handler is added after the controller started, so updates counts only the event
        // raised by Unlock.
        SingletonGameObject<AppLockManager>.Instance.OnUpdateMainLock += delegate { updates++; };
        lockScene.Unlock();
        EngineHost.Step();
        Assert.True(overlay == null);
        Assert.Equal(1, updates);
    }

    [Fact]
    public void APurchasedScene_ByItsOwnPurchaseOrAParent_NeverLocks()
    {
        Gui(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 0),
            LockEntry("MakeUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 1));
        // DressUp is owned and restored before its controller starts. ALL is bought only after
        // both controllers started. Two seconds pass, longer than MakeUp's entry value 1, and
        // neither scene may lock, whether ownership came before or after start.
        Store.MarkOwned("com.elvetec.mrg.dressup");
        SingletonGameObject<PaymentsManager>.Instance.RestorePurchases();
        EngineHost.Step();
        LockControllerScene dressUp = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        LockControllerScene makeUp = StartLockScene("MakeUp", PurchaseDefs.SCENE_MAKEUP);
        Store.MarkOwned(ALL);
        SingletonGameObject<PaymentsManager>.Instance.RestorePurchases();
        EngineHost.RunSeconds(2F);
        Assert.False(Locked(dressUp));
        Assert.False(Locked(makeUp));
    }

    // A DressUp MIX entry missing its custom parameter leaves that scene unlocked.
    [Fact]
    public void EventMixAndTimeModes_LockOnTheirOwnCauseOnly_AMissingCustomParameterNever()
    {
        Gui(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.MIX_TRIGGER, 0));
        LockControllerScene dressUp = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        // Even a large action count must not lock DressUp here.
        _scene.HandleSceneEvent(new SceneEventDataActionCount(99));
        // Each mode gets two fresh Backstage controllers: one left to time out, one given the
        // InstrumentsState event. The expected table is EVENT locks by event only, TIME by time
        // only, and MIX by either.
        LockTriggerModeEnum[] modes = { LockTriggerModeEnum.EVENT_TRIGGER, LockTriggerModeEnum.MIX_TRIGGER, LockTriggerModeEnum.TIME_TRIGGER };
        for (int m = 0; m < modes.Length; m++)
        {
            SetLocks(LockEntry("Backstage", LockModeEnum.PURCHASE_LOCK, modes[m], 1, "BackstageSlotState", "InstrumentsState"));
            LockControllerScene byTime = StartLockScene("Backstage", PurchaseDefs.SCENE_BACKSTAGE);
            EngineHost.RunSeconds(1.5F);
            Assert.Equal(modes[m] != LockTriggerModeEnum.EVENT_TRIGGER, Locked(byTime));
            // Each controller is destroyed before the next one starts, so only one Backstage
            // controller is alive for each assertion.
            Object.Destroy(byTime.gameObject);

            LockControllerScene byEvent = StartLockScene("Backstage", PurchaseDefs.SCENE_BACKSTAGE);
            _scene.HandleSceneEvent(new SceneEventDataChangeState("InstrumentsState"));
            Assert.Equal(modes[m] != LockTriggerModeEnum.TIME_TRIGGER, Locked(byEvent));
            Object.Destroy(byEvent.gameObject);
        }
        Assert.False(Locked(dressUp));
    }

    [Fact]
    public void VideoMode_FallsBackToPurchaseMode_WithoutPopupInfoOrImage()
    {
        Gui(LockEntry("DressUp", LockModeEnum.VIDEO_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 1));
        LockControllerScene noInfo = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        // The first controller loses its popup info after start. The second keeps it, but the
        // image root url points to a missing file, so its download fails. Both must still lock,
        // and the null video overlay shows the second fell back to purchase mode.
        noInfo.popupIdForRewardedVideo = PurchasePopupDefs.NONE;
        LockControllerScene noImage = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, "file:///missing");
        EngineHost.RunSeconds(1.5F);
        Assert.True(Locked(noInfo));
        Assert.True(Locked(noImage));
        Assert.True(noImage._lockSceneVideoModeInstance == null);
    }

    [Fact]
    public void ALockWaitsForTheOpenPopupToClose()
    {
        Gui(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.TIME_TRIGGER, 0));
        // An info popup is open before the controller starts. The lock must stay off through three
        // frames and apply one frame after the popup closes.
        SingletonGameObject<MainGUI>.Instance.OpenPopupInfo(InfoLocalizationDefs.PURCHASE_OK);
        LockControllerScene lockScene = StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
        EngineHost.Run(3);
        Assert.False(Locked(lockScene));

        SingletonGameObject<MainGUI>.Instance.popupSource.ClosePopUp();
        EngineHost.Step();
        Assert.True(Locked(lockScene));
    }
}
