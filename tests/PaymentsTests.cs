/*
 * Tests the payment side. PaymentsManager loads the payments config, answers popup-info requests
 * and ownership queries, and follows the parent-child hierarchy. PaymentPopUpManager opens a
 * purchase popup sized to the product list and reports purchase and restore results through info
 * popups and sounds. xUnit creates a new instance per test, so the constructor builds a fresh
 * store GUI each time and steps one frame before use. Results are checked by counting entries in
 * the shared _log, and Store.MarkOwned sets ownership before a purchase or restore so that the
 * store reports success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.CYNORIX.GameManagerFramework.Base;
using StoreService;
using UnityEngine;
using Xunit;

public class PaymentsTests : TestKit
{
    const string All = "com.elvetec.mrg.all";
    const string DressUp = "com.elvetec.mrg.dressup";

    /// <summary>
    /// Popup manager of the store GUI built in the constructor; each test gets its own.
    /// </summary>
    readonly PaymentPopUpManager _store;

    public PaymentsTests()
    {
        _store = MakeStoreGui();
        EngineHost.Step();
    }

    static PaymentsManager Payments { get { return SingletonGameObject<PaymentsManager>.Instance; } }

    int Count(string text)
    {
        // Split yields one more piece than there are occurrences. A log holding the text twice
        // splits into three pieces, giving 2; an absent text gives 0.
        return _log.ToString().Split(text).Length - 1;
    }

    static List<PaymentInfo> Infos(PurchasePopupDefs popup)
    {
        // RequestPopUpInfo must raise OnRequestPopUpInfoFinished before it returns, because the
        // handler is removed right after the call. If the event came later, infos would stay null.
        List<PaymentInfo> infos = null;
        PaymentsManager.PopUpInfoDelegate handler = delegate(List<PaymentInfo> list) { infos = list; };
        Payments.OnRequestPopUpInfoFinished += handler;
        Payments.RequestPopUpInfo(popup);
        Payments.OnRequestPopUpInfoFinished -= handler;
        return infos;
    }

    static PaymentsPopUpController Popup(PopupDefs id)
    {
        return SingletonGameObject<MainGUI>.Instance.popupSource.GetPopupLayer(id).GetComponent<PaymentsPopUpController>();
    }

    PaymentsPopUpController OpenStore(List<PaymentInfo> infos, PopupDefs expected)
    {
        _store.ShowPopUpStore(infos);
        // Five frames let the popup open and its button images load; expected names the layer the
        // product count should select.
        EngineHost.Run(5);
        PaymentsPopUpController popup = Popup(expected);
        Assert.True(popup.gameObject.activeSelf);
        return popup;
    }

    // The scene's popup info opens X2; images come through Texture2DLoaderManager, cached by url and version.
    [Fact]
    public void StorePopupConfiguresItsButtonsFromTheProductList()
    {
        PaymentsPopUpController popup = OpenStore(Infos(PurchasePopupDefs.SCENE_DRESSUP), PopupDefs.POPUP_PURCHASE_X2);

        Assert.Equal("$1.99", popup.buttons[0].priceText.text);
        Assert.Equal("$4.99", popup.buttons[1].priceText.text);
        foreach (PaymentPopUpButton button in popup.buttons)
        {
            Assert.True(button.button.interactable && button.priceText.enabled);
            // The served images are 4 pixels wide, so this width shows the button sprite was built
            // from the downloaded texture. A null spin shows no spinner remained after a
            // successful load.
            Assert.Equal(4, button.image.sprite.texture.width);
            Assert.True(button.anim.GetCurrentAnimatorStateInfo(0).IsName("TurnOn"));
            Assert.True(button.spin == null);
        }
        Assert.True(popup.restoreButton.button.interactable);
        Texture2D restore = popup.restoreButton.image.sprite.texture;
        Assert.Equal(4, restore.width);

        // The loader caches by url and version. Asking again with imagesVersion returns the
        // Texture2D the restore button already uses. Version 2 misses the cache, so its callback
        // has not fired yet, and after loading it yields a different texture.
        string url = Payments.GetImagePathForPayment(PaymentPopUpRestoreButton.RESTORE_IMAGE_NAME);
        Texture2D again = null, otherVersion = null;
        Texture2DLoaderManager.Instance.GetTexture(url, Payments.imagesVersion, delegate(bool isError, Texture2D t) { again = t; });
        Texture2DLoaderManager.Instance.GetTexture(url, "2", delegate(bool isError, Texture2D t) { otherVersion = t; });
        Assert.Null(otherVersion);
        EngineHost.Run(3);
        Assert.Same(restore, again);
        Assert.NotNull(otherVersion);
        Assert.NotSame(restore, otherVersion);
    }

    // Through the controller, the popup manager and PaymentsManager to the store.
    [Fact]
    public void PurchaseUnpaidEndsInPurchaseErrorAndOwnedInPurchaseOk()
    {
        PaymentsPopUpController popup = OpenStore(Infos(PurchasePopupDefs.SCENE_DRESSUP), PopupDefs.POPUP_PURCHASE_X2);
        int finished = 0;
        _store.OnPurchseFinished += delegate { finished++; };

        // The second button is the whole-catalogue product. Unpaid, its purchase fires the
        // finished event once, clears the current product list, and shows one PURCHASE_ERROR with
        // the error sound.
        popup.buttons[1].Purchase();
        EngineHost.Run(3);

        Assert.Equal(1, finished);
        Assert.Null(_store.GetCurrentProductList());
        Assert.Equal(1, Count("[PopUpInfoLayer] PURCHASE_ERROR"));
        Assert.Equal(1, Count("play Audio/Purchase_Error"));
        Assert.False(Payments.IsPurchased(All));

        // Once ALL is owned the same button succeeds, and DressUp then counts as purchased as its
        // child.
        Store.MarkOwned(All);
        popup.buttons[1].Purchase();
        EngineHost.Run(3);

        Assert.Equal(1, Count("[PopUpInfoLayer] PURCHASE_OK"));
        Assert.True(Payments.IsPurchased(DressUp));
    }

    [Fact]
    public void RestoreEndsInErrorWhenNothingOwnedAndInOneOkOtherwise()
    {
        PaymentsPopUpController popup = OpenStore(Infos(PurchasePopupDefs.SCENE_DRESSUP), PopupDefs.POPUP_PURCHASE_X2);
        int finished = 0;
        _store.OnRestoreFinished += delegate { finished++; };

        // With nothing owned, restore shows RESTORE_ERROR. After both products are owned it shows
        // one RESTORE_OK, both restores fire OnRestoreFinished, and makeup counts as purchased
        // without being marked owned.
        popup.restoreButton.Restore();
        EngineHost.Run(3);
        Assert.Equal(1, Count("[PopUpInfoLayer] RESTORE_ERROR"));

        Store.MarkOwned(All);
        Store.MarkOwned(DressUp);
        popup.restoreButton.Restore();
        EngineHost.Run(3);

        Assert.Equal(1, Count("[PopUpInfoLayer] RESTORE_OK"));
        Assert.Equal(2, finished);
        Assert.True(Payments.IsPurchased("com.elvetec.mrg.makeup"));
    }

    [Fact]
    public void DisabledShopButtonTurnsOffWhenEverythingIsPurchased()
    {
        UnityEngine.UI.Button shop = Make<UnityEngine.UI.Button>("Shop");
        shop.gameObject.AddComponent<DisabledShopButton>();
        shop.gameObject.SetActive(true);
        // The button stays interactable while only DressUp is owned. It turns off once a restore
        // reports ALL owned, making every payment purchased.
        EngineHost.Run(2);
        Assert.True(shop.interactable);

        Store.MarkOwned(DressUp);
        Payments.PurchaseProduct(DressUp);
        EngineHost.Run(2);
        Assert.True(shop.interactable);

        Store.MarkOwned(All);
        Payments.RestorePurchases();
        EngineHost.Run(2);
        Assert.False(shop.interactable);
    }

    // The shipped config serves locks, popups, images and the hierarchy, and saves with its header.
    [Fact]
    public void PaymentsManagerImportsTheShippedConfig()
    {
        PaymentsManager payments = Payments;
        Assert.True(payments.ready);
        Assert.Equal("1", payments.imagesVersion);
        LockConfigItem[] locks = payments.GetActiveABTestConfig().lockConfig;
        Assert.Equal(6, locks.Length);
        foreach (LockConfigItem l in locks)
        {
            // Every shipped entry must produce a trigger of a subclass, not LockSceneTriggerBase
            // itself.
            LockSceneTriggerBase trigger = LockSceneTriggerFactory.GetLockSceneTrigger(l.sceneId, l.sceneTargetTriggerMode, new LockTriggerData(l.lockTargetTriggerTime, l.customParameters));
            Assert.NotEqual(typeof(LockSceneTriggerBase), trigger.GetType());
        }
        foreach (PurchasePopupDefs popup in Enum.GetValues(typeof(PurchasePopupDefs)))
        {
            List<PaymentInfo> infos = Infos(popup);
            // NONE is the only popup with an empty product list. Every listed product needs a
            // price and an image file on disk, and the imagePath is shown if the check fails.
            Assert.Equal(popup == PurchasePopupDefs.NONE, infos.Count == 0);
            foreach (PaymentInfo info in infos)
            {
                Assert.False(string.IsNullOrEmpty(info.price));
                Assert.True(File.Exists(new Uri(info.imagePath).LocalPath), info.imagePath);
            }
        }
        Assert.Equal(6, payments.paymentsConfigAsset.config.versionConfig.GetHierarchyItem(All).children.Length);

        // Saving to persistent data and importing back checks that the file starts with its header
        // comment and that the release A/B test still has six lock entries.
        string path = Path.Combine(EngineHost.PersistentDataPath, "paymentsConfig.json");
        payments.paymentsConfigAsset.SaveAsJson(path);
        PaymentsConfigAsset saved = ScriptableObject.CreateInstance<PaymentsConfigAsset>();
        Assert.StartsWith("//Lock Slots", File.ReadAllText(path));
        Assert.True(saved.ImportFromJsonString(File.ReadAllText(path)));
        Assert.Equal(6, saved.GetABTestConfig("release").lockConfig.Length);
    }

    [Fact]
    public void MoreThanFourProductsShowTheFirstFour_NullOrEmptyOpensShopErrorWithSound()
    {
        // Home and make-up products together make six. The store keeps only the first four and
        // opens the X4 layer, while the caller's list stays at six.
        List<PaymentInfo> six = Infos(PurchasePopupDefs.SCENE_HOME);
        six.AddRange(Infos(PurchasePopupDefs.SCENE_MAKEUP));

        PaymentsPopUpController popup = OpenStore(six, PopupDefs.POPUP_PURCHASE_X4);

        Assert.Equal(4, _store.GetCurrentProductList().Count);
        Assert.Equal(6, six.Count);
        Assert.True(popup.buttons[3].button.interactable);

        // Null and empty lists each show SHOP_ERROR with the error sound, and the single-product
        // popup stays closed.
        _store.ShowPopUpStore(null);
        EngineHost.Run(3);
        _store.ShowPopUpStore(new List<PaymentInfo>());
        EngineHost.Run(3);
        Assert.Equal(2, Count("[PopUpInfoLayer] SHOP_ERROR"));
        Assert.Equal(2, Count("play Audio/Purchase_Error"));
        Assert.False(Popup(PopupDefs.POPUP_PURCHASE_X1).gameObject.activeSelf);
    }

    [Fact]
    public void ResultHandlersComeOffAfterTheFirstResult()
    {
        // Only the first _store.Purchase result reaches the store's handler and popups. The later
        // direct PurchaseProduct adds no count and no PURCHASE_OK, and of the two restores only
        // the one started through _store shows RESTORE_OK.
        int purchases = 0;
        _store.OnPurchseFinished += delegate { purchases++; };
        _store.Purchase(DressUp);
        EngineHost.Run(3);
        Store.MarkOwned(DressUp);
        Payments.PurchaseProduct(DressUp);
        _store.RestorePurchase();
        EngineHost.Run(3);
        Payments.RestorePurchases();
        EngineHost.Run(3);

        Assert.Equal(1, purchases);
        Assert.Equal(1, Count("[PopUpInfoLayer] PURCHASE_ERROR"));
        Assert.Equal(0, Count("[PopUpInfoLayer] PURCHASE_OK"));
        Assert.Equal(1, Count("[PopUpInfoLayer] RESTORE_OK"));
    }

    // A parent owns its children at any depth; a free payment stays closed until a parent is bought.
    [Fact]
    public void HierarchyRuleOpensChildrenOfAnOwnedParent()
    {
        // A second PaymentsManager with an inline config. Once active, the Payments singleton is
        // expected to resolve to it.
        PaymentsManager payments = Make<PaymentsManager>();
        payments.paymentsConfigAsset = ScriptableObject.CreateInstance<PaymentsConfigAsset>();
        // all > dressup > makeup > concert (free): ids of the store's catalogue.
        payments.paymentsConfigAsset.localConfig = new TextAsset(@"{""payments"":[{""paymentId"":""com.elvetec.mrg.all""},
{""paymentId"":""com.elvetec.mrg.dressup""},{""paymentId"":""com.elvetec.mrg.makeup""},{""paymentId"":""com.elvetec.mrg.concert"",""free"":true}],
""versionConfig"":{""hierarchy"":[{""paymentId"":""com.elvetec.mrg.all"",""children"":[""com.elvetec.mrg.dressup""]},
{""paymentId"":""com.elvetec.mrg.dressup"",""children"":[""com.elvetec.mrg.makeup""]},
{""paymentId"":""com.elvetec.mrg.makeup"",""children"":[""com.elvetec.mrg.concert""]}]}}");
        payments.gameObject.SetActive(true);
        Assert.Same(payments, Payments);
        Assert.False(payments.IsPurchased("com.elvetec.mrg.concert"));

        // Buying DressUp opens makeup and concert below it, but not the parent ALL. Only after ALL
        // is bought are all payments purchased.
        Store.MarkOwned(DressUp);
        payments.PurchaseProduct(DressUp);
        EngineHost.Step();
        Assert.False(payments.IsPurchased(All));
        Assert.True(payments.IsPurchased("com.elvetec.mrg.makeup") && payments.IsPurchased("com.elvetec.mrg.concert"));
        Assert.False(payments.AreAllPaymentsPurchased());

        Store.MarkOwned(All);
        payments.PurchaseProduct(All);
        EngineHost.Step();
        Assert.True(payments.AreAllPaymentsPurchased());
        // Lookups in a config without hierarchy or popup buttons find nothing.
        Assert.Null(new VersionConfig().GetHierarchyItem(All));
        Assert.Null(payments.paymentsConfigAsset.config.versionConfig.GetPopUpButtonItem(All));
    }

    [Fact]
    public void ButtonWithBadInfoOrFailedImageStaysDisabled()
    {
        // Opens the single-product popup directly so its first button can be configured by hand.
        SingletonGameObject<MainGUI>.Instance.OpenPopup(PopupDefs.POPUP_PURCHASE_X1);
        EngineHost.Step();
        PaymentPopUpButton button = Popup(PopupDefs.POPUP_PURCHASE_X1).buttons[0];
        PaymentInfo info = new PaymentInfo();
        info.id = All;
        info.imagePath = Payments.GetImagePathForPayment(All);

        // Without a price, the button is still enabled once its image loads.
        button.ConfigurePopUpButton(info);
        EngineHost.Run(3);
        Assert.True(button.button.interactable && button.priceText.enabled);

        // With a price but an image path that does not resolve, the image fails. The button and
        // price text stay off, and a spinner object remains.
        info.price = "$4.99";
        info.imagePath = Payments.GetImagePathForPayment("missing");
        button.ConfigurePopUpButton(info);
        EngineHost.Run(3);
        Assert.False(button.button.interactable || button.priceText.enabled);
        Assert.True(button.spin != null);
    }
}
