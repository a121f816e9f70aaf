/*
 * Shared base for the game tests. Its constructor gives each test a fresh EngineHost scene in its
 * own temporary persistent-data folder, resets the store, analytics events and gallery folder, and
 * sends console output into _log; Dispose puts the console back, and Output returns only the text
 * one action wrote. Make and the private Child helper build GameObjects, and the rig builders for
 * dress-up, make-up, payments, locks and promos wire every field under an inactive root before
 * anything is activated, so components wake fully set up. The content helpers switch on debug
 * params that redirect JsonSource to a local folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.PopUpsManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The one shared helper for building objects. Each test starts with an empty scene, an unpaid store,
// its own persistent data folder, and its console output captured in _log.
public abstract class TestKit : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore whatever writer was active before this test.
    /// </summary>
    readonly TextWriter _stdout = Console.Out;
    /// <summary>
    /// Holds everything the test writes to the console; Output slices it by position.
    /// </summary>
    protected readonly StringWriter _log = new StringWriter();

    protected TestKit()
    {
        // A new Guid per test instance, in "N" form without hyphens, gives each test a folder no
        // other test has written to.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.Reset();
        StoreService.Store.Reset();
        AnalyticsService.Analytics.Events.Clear();
        GalleryService.Gallery.Folder = null;
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        // xUnit calls Dispose after each test; without this the console would keep writing into a
        // finished test's log.
        Console.SetOut(_stdout);
    }

    // What the action prints.
    protected string Output(Action action)
    {
        // The log length before the action marks where its output starts, so earlier text is
        // excluded; if the action throws, the exception propagates and nothing is returned.
        int from = _log.GetStringBuilder().Length;
        action();
        return _log.ToString().Substring(from);
    }

    // An inactive GameObject with a component; activate it (or its root) to wake it.
    public static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        // Without a name the object is named after the component type, e.g. "PopupPromoButton".
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
        {
            // worldPositionStays false keeps the new object's local transform at identity under
            // the parent.
            go.transform.SetParent(parent.transform, false);
        }
        // Deactivating before AddComponent matters: on an active object Unity would run Awake and
        // OnEnable at once, before the caller could wire the fields.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // region dress-up
    // The dress-up scene, inactive, one world unit per pixel. Garment zone at 0,40 (300x560); Top clear at 200,100;
    // wardrobes casual [top, bottom], party [dress (hides Bottom, shows SkinLegs), hat]; buttons anna (Long hair,
    // default), bea (Short), photo. Curtain and garment scroll share the root's Animator.
    public static DressupScene DressupRig()
    {
        // MainCamera fixes a 1000 by 1000 screen; the orthographic size is then overridden for
        // this scene's scale.
        MainCamera().orthographicSize = 500F;
        GameObject root = new GameObject("DressupScene");
        // The root stays inactive until the caller activates it, so every child below wakes
        // together once the wiring is done.
        root.SetActive(false);
        DressupScene scene = root.AddComponent<DressupScene>();
        scene.sceneName = "DressUp";
        scene.help = new GameObject("Help");
        // Chained assignments store each component both in the scene graph and in a local used
        // further down.
        DressupSetup setup = scene.dressupSetup = root.AddComponent<DressupSetup>();
        DressupSceneConfig config = setup.dressupConfig = root.AddComponent<DressupSceneConfig>();
        // The dress occupies Top, hides the Bottom zone and turns on the SkinLegs skin zone.
        GarmentConfigStatic dress = DressupGarment("dress", PuppetZone.Top);
        dress.zoneDeactivateList.Add(PuppetZone.Bottom);
        dress.skinActivationList.Add(PuppetSkinZone.SkinLegs);
        // Casual is both the default wardrobe and the first entry of wardrobesConfig.
        config.wardrobesConfig.Add(config.defaultWardrobe = DressupWardrobe("casual", DressupGarment("top", PuppetZone.Top), DressupGarment("bottom", PuppetZone.Bottom)));
        config.wardrobesConfig.Add(DressupWardrobe("party", dress, DressupGarment("hat", PuppetZone.Hair)));
        config.defaultGirl = DressupGirl("anna", HairVariant.Long);
        // A single init state, wired to the same config and setup the scene uses.
        DressupStateInit state = root.AddComponent<DressupStateInit>();
        state.sceneConfig = config;
        state.sceneSetup = setup;
        scene.states.Add(state);

        DressupMainActionZone main = setup.dressupMainActionZone = root.AddComponent<DressupMainActionZone>();
        main.scene = scene;
        main.sceneSetup = setup;
        main.puppetSetup = DressupPuppet(root);
        main.photoSessionManager = root.AddComponent<PhotoSessionManager>();
        main.curtainAnimator = setup.garmentsScrollAnimator = root.AddComponent<Animator>();
        main.audioIdDropInZone = "drop";
        main.popupSource = PopupGui(root);

        // Created under the inactive root, so the SetActive(true) below only marks it active; it
        // wakes with the root.
        GarmentActionZone zone = Make<GarmentActionZone>("GarmentZone", root);
        zone.transform.localPosition = new Vector3(0F, 40F, 0F);
        BoxCollider2D box = zone.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        // At local (0, 40) with a 300 by 560 box, the zone spans x -150 to 150 and y -240 to 320
        // around the root.
        box.size = new Vector2(300F, 560F);
        zone.allowedActionObjectTypes.Add(ActionObjectType.GARMENT);
        zone.mainActionZone = main;
        zone.gameObject.AddComponent<ParticlesController>();
        zone.gameObject.AddComponent<ParticleSystem>();
        zone.gameObject.SetActive(true);
        // The 60 by 60 box at (200, 100) covers x 170 to 230 and y 70 to 130, and clears Top on
        // the same puppet the main zone dresses.
        PuppetZoneClear clear = Make<PuppetZoneClear>("ClearTop", root);
        clear.transform.localPosition = new Vector3(200F, 100F, 0F);
        clear.GetComponent<BoxCollider2D>().size = new Vector2(60F, 60F);
        clear.puppetSetup = main.puppetSetup;
        clear.puppetZones.Add(PuppetZone.Top);
        clear.gameObject.SetActive(true);

        // Wardrobe and garment item prefabs are built with no content, so they become assets
        // rather than scene children; the girls scroll gets no prefab.
        setup.wardrobesController = DressupScroll(main, -430F, 0F, DressupItem(null, ActionObjectType.WARDROBE, null).gameObject);
        setup.garmentsController = DressupScroll(main, 0F, -330F, DressupItem(null, ActionObjectType.GARMENT, null).gameObject);
        // An x of 0 makes a scroll horizontal in DressupScroll, so only the garment scroll at (0,
        // -330) runs sideways while the wardrobe (-430) and girl (430) scrolls run vertically.
        setup.girlsController = DressupScroll(main, 430F, 0F, null);
        RectTransform girls = setup.girlsController.scrollContent;
        // The girl buttons are made directly in the girls content: anna reuses config.defaultGirl,
        // bea is new, and the photo button has no config.
        scene.buttons = new Button[] { DressupItem(girls, ActionObjectType.GIRL, config.defaultGirl),
            DressupItem(girls, ActionObjectType.GIRL, DressupGirl("bea", HairVariant.Short)), DressupItem(girls, ActionObjectType.PHOTO, null) };
        return scene;
    }

    public static GarmentConfigStatic DressupGarment(string id, PuppetZone zone)
    {
        GarmentConfigStatic garment = ScriptableObject.CreateInstance<GarmentConfigStatic>();
        garment.id = id;
        garment.actionObjectType = ActionObjectType.GARMENT;
        GarmentZoneConfig zoneConfig = new GarmentZoneConfig();
        zoneConfig.zone = zone;
        // The same sprite goes on the garment and its zone override; Resources.Load returns null
        // when no asset has that name.
        zoneConfig.sprite = garment.sprite = Resources.Load<Sprite>(id);
        zoneConfig.material = Resources.Load<Material>(id);
        garment.zoneOverrideList.Add(zoneConfig);
        return garment;
    }

    public static WardrobeConfigStatic DressupWardrobe(string id, params GarmentConfigStatic[] garments)
    {
        WardrobeConfigStatic wardrobe = ScriptableObject.CreateInstance<WardrobeConfigStatic>();
        wardrobe.id = id;
        // params lets a wardrobe list any number of garments, or none.
        wardrobe.garmentList.AddRange(garments);
        return wardrobe;
    }

    public static GirlConfigStatic DressupGirl(string id, HairVariant hair)
    {
        GirlConfigStatic girl = ScriptableObject.CreateInstance<GirlConfigStatic>();
        girl.id = id;
        girl.actionObjectType = ActionObjectType.GIRL;
        // Per-girl asset names are built from the id, e.g. "skin_anna" and "Idle_anna".
        girl.skinMaterial = Resources.Load<Material>("skin_" + id);
        girl.hairVariant = hair;
        girl.animIdle = "Idle_" + id;
        return girl;
    }

    // A live puppet: zones Hair, Top, Bottom, four skin zones, hair objects Short and Long.
    public static PuppetSetup DressupPuppet(GameObject parent)
    {
        PuppetSetup puppet = Make<PuppetSetup>("Puppet", parent);
        puppet.puppetAnimator = puppet.gameObject.AddComponent<Animator>();
        // Four passes: each adds a skin zone, the first three also a puppet zone, the first two
        // also a hair variant, each cast from the loop index and each on its own child object;
        // only zones and skins get a SpriteRenderer.
        for (int i = 0; i < 4; i++)
        {
            PuppetSkinZoneConfig skin = new PuppetSkinZoneConfig();
            skin.zone = (PuppetSkinZone)i;
            skin.zoneRenderer = Child(puppet.gameObject, "Skin" + i).AddComponent<SpriteRenderer>();
            puppet.puppetSkinZoneList.Add(skin);
            if (i < 3)
            {
                PuppetZoneConfig zone = new PuppetZoneConfig();
                zone.zone = (PuppetZone)i;
                zone.zoneRenderer = Child(puppet.gameObject, "Zone" + i).AddComponent<SpriteRenderer>();
                puppet.puppetZoneList.Add(zone);
            }
            if (i < 2)
            {
                HairVariantConfig hair = new HairVariantConfig();
                hair.hairVariant = (HairVariant)i;
                hair.gameObject = Child(puppet.gameObject, "Hair" + i);
                puppet.hairZoneList.Add(hair);
            }
        }
        // Under an inactive parent this only marks the puppet active; with no parent it wakes at
        // once.
        puppet.gameObject.SetActive(true);
        return puppet;
    }

    /// <summary>
    /// Builds one scroll: a controller with its own content child, plus an
    /// InfiniteScrollResizeBasedOnSprite on the same object laying out that content.
    /// </summary>
    private static DressupActionObjectController DressupScroll(DressupMainActionZone main, float x, float y, GameObject itemPrefab)
    {
        DressupActionObjectController controller = Make<DressupActionObjectController>("Scroll", main.gameObject);
        controller.transform.localPosition = new Vector3(x, y, 0F);
        controller.itemPrefab = itemPrefab;
        controller.mainActionZone = main;
        controller.scrollContent = Child(controller.gameObject, "Content").AddComponent<RectTransform>();
        // A horizontal scroll gets an 800 by 110 strip, a vertical one a 110 by 600 column.
        controller.scrollContent.sizeDelta = x == 0F ? new Vector2(800F, 110F) : new Vector2(110F, 600F);
        InfiniteScrollResizeBasedOnSprite scroll = controller.gameObject.AddComponent<InfiniteScrollResizeBasedOnSprite>();
        scroll.content = controller.scrollContent;
        scroll.horizontal = x == 0F;
        scroll.padding = 10F;
        controller.infiniteScroll = scroll;
        controller.gameObject.SetActive(true);
        return controller;
    }

    // An item under content, or else an asset for Wardrobe/GarmentPrefabSetup (a garment is a 100x100 box).
    private static Button DressupItem(RectTransform content, ActionObjectType type, ToolConfigStatic config)
    {
        // With no content the item is made through EngineHost.CreateAsset; otherwise it becomes a
        // content child named after its type, such as "GIRL".
        GameObject item = content == null ? EngineHost.CreateAsset("Item") : Child(content.gameObject, type.ToString());
        item.AddComponent<RectTransform>();
        Image image = item.AddComponent<Image>();
        DataToolConfigStatic data = item.AddComponent<DataToolConfigStatic>();
        data.toolConfigStatic = config;
        // Garments get ActionObjectCollision, the type DressupDrag works with; every other type
        // gets a plain ActionObject.
        ActionObject ao = type == ActionObjectType.GARMENT ? item.AddComponent<ActionObjectCollision>() : item.AddComponent<ActionObject>();
        ao.type = type;
        if (type == ActionObjectType.GARMENT)
        {
            ((ActionObjectCollision)ao).damping = 10F;
            item.GetComponent<BoxCollider2D>().size = new Vector2(100F, 100F);
            GarmentPrefabSetup garment = item.AddComponent<GarmentPrefabSetup>();
            garment.image = image;
            garment.data = data;
            garment.actionObject = ao;
        }
        else if (content == null)
        {
            WardrobePrefabSetup wardrobe = item.AddComponent<WardrobePrefabSetup>();
            wardrobe.image = image;
            wardrobe.data = data;
            wardrobe.actionObject = ao;
        }
        // The Button is added last and returned; callers reach the rest through its GameObject.
        return item.AddComponent<Button>();
    }

    // Drags item onto a world point (potential drag, begin drag upwards, ten moves), holds, no release.
    public static void DressupDrag(ActionObjectCollision item, Vector3 worldTarget, int holdFrames)
    {
        // Both points go through Camera.main, so a main camera must already exist, as DressupRig
        // makes one.
        Vector3 from = Camera.main.WorldToScreenPoint(item.transform.position);
        Vector3 to = Camera.main.WorldToScreenPoint(worldTarget);
        PointerEventData data = new PointerEventData(null);
        data.position = from;
        data.delta = new Vector2(0F, 12F);
        // The press at the item's screen point comes before both drag callbacks.
        EngineHost.MouseDown(from);
        ((IInitializePotentialDragHandler)item).OnInitializePotentialDrag(data);
        ((IBeginDragHandler)item).OnBeginDrag(data);
        // Step i moves the mouse to Lerp(from, to, i / 10); Lerp clamps t at 1, so after ten steps
        // the mouse rests on the target, e.g. holdFrames 3 gives 13 frames with the last three at
        // the target.
        for (int i = 1; i <= 10 + holdFrames; i++)
        {
            EngineHost.MouseMove(Vector3.Lerp(from, to, i / 10F));
            EngineHost.Step();
        }
    }

    // region make-up
    // An inactive make-up scene: zone "lips" (components upper, lower; configs "red", "pink") and zone "eyes" at x 20
    // (component lid; config "blue", the default). Each zone plays "zone_" + id when it runs. Components are 2 apart.
    public static MakeUpScene MakeUpRig(bool checking)
    {
        // Make returns an inactive object, so the whole scene comes back unwoken.
        MakeUpScene scene = Make<MakeUpScene>("MakeUp");
        scene.sceneName = "MakeUp";
        scene.makeUpManager = scene.gameObject.AddComponent<MakeUpManager>();
        scene.makeUpManager.checkIfCompletedCurrentActiveZone = checking;
        scene.makeUpManager.zonesConfiguration.Add(MakeUpZoneRig(scene.gameObject, "lips", 0F, new string[] { "upper", "lower" }, "red", "pink"));
        scene.makeUpManager.zonesConfiguration.Add(MakeUpZoneRig(scene.gameObject, "eyes", 20F, new string[] { "lid" }, "blue"));
        scene.makeUpManager.defaultComponentsConfigId.Add("blue");
        return scene;
    }

    private static MakeUpZoneConfiguration MakeUpZoneRig(GameObject parent, string id, float x, string[] componentIds, params string[] configIds)
    {
        MakeUpZoneConfiguration config = new MakeUpZoneConfiguration();
        // Each zone is a child of the scene object named by its id and placed at its x.
        config.zone = Child(parent, id).AddComponent<MakeUpZone>();
        config.zone.id = id;
        config.zone.transform.localPosition = new Vector3(x, 0F, 0F);
        config.zone.gameObject.AddComponent<OnMakeUpRunZoneAudioTrigger>().audioId = "zone_" + id;
        config.zoneComponentsConfig = new List<MakeUpComponentsConfiguration>();
        for (int i = 0; i < componentIds.Length; i++)
        {
            MakeUpZoneComponent component = Child(config.zone.gameObject, componentIds[i]).AddComponent<MakeUpZoneComponent>();
            // Components sit 2 units apart in local x: 0, 2, 4.
            component.transform.localPosition = new Vector3(2F * i, 0F, 0F);
            component.id = componentIds[i];
            component.spriteRenderer = component.gameObject.AddComponent<SpriteRenderer>();
            config.zone.components.Add(component);
        }
        // Every config lists one tool per component, loading sprite and material by joining the
        // ids with no separator, e.g. "red" + "upper" gives "redupper".
        foreach (string configId in configIds)
        {
            MakeUpComponentsConfiguration components = new MakeUpComponentsConfiguration();
            components.componetConfigId = configId;
            components.componentsConfig = new List<MakeUpComponentToolConfig>();
            foreach (string componentId in componentIds)
            {
                MakeUpComponentToolConfig tool = new MakeUpComponentToolConfig();
                tool.componentId = componentId;
                tool.sprite = Resources.Load<Sprite>(configId + componentId);
                tool.material = Resources.Load<Material>(configId + componentId);
                components.componentsConfig.Add(tool);
            }
            config.zoneComponentsConfig.Add(components);
        }
        return config;
    }

    // A live PointPainter with a trigger box, parked far from everything.
    public static PointPainter Painter(PointPainterType type)
    {
        PointPainter painter = Make<PointPainter>(type.ToString());
        painter.type = type;
        // The collider is made a trigger and the painter moved to x -100 before activation, so it
        // wakes already in place.
        painter.GetComponent<BoxCollider2D>().isTrigger = true;
        painter.transform.position = new Vector3(-100F, 0F, 0F);
        painter.gameObject.SetActive(true);
        return painter;
    }

    // region payments
    // Unpaid store, content stand-in, and an active GUI root with a Scene, a MainGUI whose popups are those of PopupGui
    // and POPUP_PURCHASE_X1..X4 (X{n}: n product buttons and a restore button), and the PaymentPopUpManager.
    public static PaymentPopUpManager MakeStoreGui()
    {
        // The content source points at the local folder before any payment object wakes.
        UseContentServer();
        GameObject root = new GameObject("GUI");
        root.SetActive(false);
        root.AddComponent<Scene>().sceneName = "DressUp";
        PopUpsSource source = PopupGui(root);
        // Four purchase popups numbered 1 to 4, the n-th holding n product buttons.
        for (int n = 1; n <= 4; n++)
        {
            PopUpLayer layer = Make<PopUpLayer>("POPUP_PURCHASE_X" + n, root);
            // The id is computed from POPUP_PURCHASE_X1, which relies on X1 to X4 following one
            // another in PopupDefs.
            layer.popupId = PopupDefs.POPUP_PURCHASE_X1 + (n - 1);
            PaymentsPopUpController controller = layer.gameObject.AddComponent<PaymentsPopUpController>();
            controller.buttons = new PaymentPopUpButton[n];
            for (int i = 0; i < n; i++)
            {
                // Each product button has an Image, a Button, an Animator in anim, a "Price" child
                // with Text and a "Spin" child.
                PaymentPopUpButton button = Make<PaymentPopUpButton>("Product" + i, layer.gameObject);
                button.gameObject.AddComponent<Image>();
                button.gameObject.AddComponent<Button>();
                button.anim = button.gameObject.AddComponent<Animator>();
                Child(button.gameObject, "Price").AddComponent<Text>();
                button.spin = Child(button.gameObject, "Spin");
                button.gameObject.SetActive(true);
                controller.buttons[i] = button;
            }
            controller.restoreButton = Make<PaymentPopUpRestoreButton>("Restore", layer.gameObject);
            controller.restoreButton.gameObject.AddComponent<Image>();
            controller.restoreButton.gameObject.AddComponent<Button>();
            controller.restoreButton.gameObject.SetActive(true);
            // Purchase layers follow the confirmation and info layers PopupGui already registered.
            source.layers.Add(layer);
        }
        // Added while root is inactive, so the manager wakes only with the activation just below,
        // once every popup exists.
        PaymentPopUpManager manager = root.AddComponent<PaymentPopUpManager>();
        root.SetActive(true);
        return manager;
    }

    // A PopUpsSource and the MainGUI on root, with the confirmation and info popups.
    private static PopUpsSource PopupGui(GameObject root)
    {
        // Both components sit on root, and MainGUI reads its popups from this source.
        PopUpsSource source = root.AddComponent<PopUpsSource>();
        root.AddComponent<MainGUI>().popupSource = source;
        // Both layers stay inactive; only their popupId and Text are set, and they are registered
        // confirmation first, then info.
        PopupConfirmationLayer confirmation = Make<PopupConfirmationLayer>("Confirmation", root);
        confirmation.popupId = PopupDefs.POPUP_CONFIRMATION;
        confirmation.text = confirmation.gameObject.AddComponent<Text>();
        PopUpInfoLayer info = Make<PopUpInfoLayer>("Info", root);
        info.popupId = PopupDefs.POPUP_INFO;
        info.text = info.gameObject.AddComponent<Text>();
        source.layers.Add(confirmation);
        source.layers.Add(info);
        return source;
    }

    // region locks
    // A lock entry of the payments config.
    public static LockConfigItem LockEntry(string sceneId, LockModeEnum mode, LockTriggerModeEnum trigger, int seconds, params string[] idValues)
    {
        LockConfigItem item = new LockConfigItem();
        item.sceneId = sceneId;
        item.lockMode = mode;
        item.sceneTargetTriggerMode = trigger;
        item.lockTargetTriggerTime = seconds;
        item.customParameters = Params(idValues);
        return item;
    }

    // Custom parameters from parameterId, parameterValue pairs.
    public static GenericParameterItem[] Params(params string[] idValues)
    {
        // Integer division pairs the strings, so a trailing unpaired id is dropped: ("a", "1",
        // "b") gives one item.
        GenericParameterItem[] items = new GenericParameterItem[idValues.Length / 2];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = new GenericParameterItem();
            items[i].parameterId = idValues[2 * i];
            items[i].parameterValue = idValues[2 * i + 1];
        }
        return items;
    }

    // Replaces the lock entries of the active A/B config (read when a controller registers).
    public static void SetLocks(params LockConfigItem[] locks)
    {
        // Overwrites the whole array, so each call replaces locks set earlier in the test.
        SingletonGameObject<PaymentsManager>.Instance.GetActiveABTestConfig().lockConfig = locks;
    }

    // A LockControllerScene run 2 frames, with its overlay prefabs as a scene file wires them.
    public static LockControllerScene StartLockScene(string sceneId, PurchaseDefs purchaseId)
    {
        LockControllerScene lockScene = Make<LockControllerScene>(sceneId + "Lock");
        lockScene.sceneId = sceneId;
        lockScene.purchaseId = purchaseId;
        // The placeholder is a separate root object, not a child of the lock scene.
        lockScene.lockScenePlaceholder = new GameObject("Placeholder").transform;
        // Both overlay prefabs are made through EngineHost.CreateAsset; the purchase one carries
        // only a Button beside LockScenePurchaseMode.
        GameObject purchase = EngineHost.CreateAsset("LockPurchase");
        purchase.AddComponent<Button>();
        lockScene.lockPurchasePrefab = purchase.AddComponent<LockScenePurchaseMode>();
        GameObject video = EngineHost.CreateAsset("LockVideo");
        LockSceneVideoMode mode = video.AddComponent<LockSceneVideoMode>();
        mode.purchaseImage = video.AddComponent<Image>();
        mode.purchaseButton = Child(video, "Purchase").AddComponent<Button>();
        mode.purchaseButtonAnimator = mode.purchaseButton.gameObject.AddComponent<Animator>();
        mode.rewardedVideoButton = Child(video, "Video").AddComponent<Button>();
        mode.priceTxt = Child(video, "Price").AddComponent<Text>();
        mode.loadingObject = Child(video, "Loading");
        lockScene.lockVideoPrefab = mode;
        // Activation comes after every field is set, and two frames let the controller start
        // before the caller inspects it.
        lockScene.gameObject.SetActive(true);
        EngineHost.Run(2);
        return lockScene;
    }

    // Whether the scene shows its purchase-mode lock overlay.
    public static bool Locked(LockControllerScene lockScene)
    {
        // Reads the controller's instance field directly; null means no purchase overlay is shown.
        return lockScene._lockScenePurchaseModeInstance != null;
    }

    /// <summary>
    /// Unlike Make, the child stays active, so it wakes whenever its parent does.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // region promo
    public static string ContentServerUrl { get { return "file://" + AppContext.BaseDirectory + "stubs/ContentServer"; } }

    // Content comes from stubs/ContentServer through debug params, never the network.
    private static void UseContentServer()
    {
        // Debug stays active after this call, so later JsonSource reads in the same test also use
        // these params.
        DebugManager.Instance.activeDebug = true;
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, ContentServerUrl);
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_HOME_COLLECTION_SERVER_URL, ContentServerUrl);
    }

    public static HomeCollectionManager LoadHomeCollection()
    {
        UseContentServer();
        // The manager is created active on a new root object, and two frames let it start and load
        // its config before the caller uses it.
        HomeCollectionManager home = new GameObject("HomeCollectionManager").AddComponent<HomeCollectionManager>();
        EngineHost.Run(2);
        return home;
    }

    // 0.01 world units per pixel; screen (500, 500) is world (0, 0).
    public static Camera MainCamera()
    {
        EngineHost.SetScreen(1000, 1000);
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // The "MainCamera" tag is what Camera.main looks for.
        camera.gameObject.tag = "MainCamera";
        // Ten units back from z 0, facing it with the default rotation.
        camera.transform.position = new Vector3(0F, 0F, -10F);
        return camera;
    }
}
