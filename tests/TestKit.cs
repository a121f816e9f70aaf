using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one shared helper for building objects. Every test class derives from it: each test starts
/// with an empty scene and its own persistent data folder.
/// </summary>
public abstract class TestKit
{
    protected TestKit()
    {
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.Reset();
        StoreService.Store.Reset();
        AnalyticsService.Analytics.Events.Clear();
    }

    /// <summary>Makes an inactive GameObject with a component; activate it (or its root) to wake it.</summary>
    public static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // region framework

    // region dress-up
    /// <summary>
    /// The dress-up scene as its scene file wires it, inactive. One world unit per pixel; puppet zones Hair, Top, Bottom;
    /// garment zone at 0,40 (trigger 300x560, garments, acts on entry); Top clear button at 200,100; wardrobes casual
    /// [top, bottom], party [dress (hides Bottom, shows SkinLegs), hat]; buttons anna (Long hair, default), bea (Short),
    /// photo. Curtain and garment scroll (at x 0) share the root's Animator.
    /// </summary>
    public static DressupScene DressupRig()
    {
        MainCamera().orthographicSize = 500F;
        GameObject root = new GameObject("DressupScene");
        root.SetActive(false);
        DressupScene scene = root.AddComponent<DressupScene>();
        scene.sceneName = "DressUp";
        scene.help = new GameObject("Help");
        DressupSetup setup = scene.dressupSetup = root.AddComponent<DressupSetup>();
        DressupSceneConfig config = setup.dressupConfig = root.AddComponent<DressupSceneConfig>();
        GarmentConfigStatic dress = DressupGarment("dress", PuppetZone.Top);
        dress.zoneDeactivateList.Add(PuppetZone.Bottom);
        dress.skinActivationList.Add(PuppetSkinZone.SkinLegs);
        config.wardrobesConfig.Add(config.defaultWardrobe = DressupWardrobe("casual", DressupGarment("top", PuppetZone.Top), DressupGarment("bottom", PuppetZone.Bottom)));
        config.wardrobesConfig.Add(DressupWardrobe("party", dress, DressupGarment("hat", PuppetZone.Hair)));
        config.defaultGirl = DressupGirl("anna", HairVariant.Long);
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
        main.popupSource = root.AddComponent<com.CYNORIX.PopUpsManager.PopUpsSource>();
        root.AddComponent<com.CYNORIX.GameManagerFramework.Base.MainGUI>().popupSource = main.popupSource;
        com.CYNORIX.PopUpsManager.PopupConfirmationLayer confirmation = Make<com.CYNORIX.PopUpsManager.PopupConfirmationLayer>("Confirmation", root);
        confirmation.popupId = PopupDefs.POPUP_CONFIRMATION;
        confirmation.text = confirmation.gameObject.AddComponent<UnityEngine.UI.Text>();
        com.CYNORIX.PopUpsManager.PopUpInfoLayer info = Make<com.CYNORIX.PopUpsManager.PopUpInfoLayer>("Info", root);
        info.popupId = PopupDefs.POPUP_INFO;
        info.text = info.gameObject.AddComponent<UnityEngine.UI.Text>();
        main.popupSource.layers.Add(confirmation);
        main.popupSource.layers.Add(info);

        GarmentActionZone zone = Make<GarmentActionZone>("GarmentZone", root);
        zone.transform.localPosition = new Vector3(0F, 40F, 0F);
        BoxCollider2D box = zone.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(300F, 560F);
        zone.allowedActionObjectTypes.Add(ActionObjectType.GARMENT);
        zone.mainActionZone = main;
        zone.gameObject.AddComponent<ParticlesController>();
        zone.gameObject.AddComponent<ParticleSystem>();
        zone.gameObject.SetActive(true);
        PuppetZoneClear clear = Make<PuppetZoneClear>("ClearTop", root);
        clear.transform.localPosition = new Vector3(200F, 100F, 0F);
        clear.GetComponent<BoxCollider2D>().size = new Vector2(60F, 60F);
        clear.puppetSetup = main.puppetSetup;
        clear.puppetZones.Add(PuppetZone.Top);
        clear.gameObject.SetActive(true);

        setup.wardrobesController = DressupScroll(main, -430F, 0F, DressupItem(null, ActionObjectType.WARDROBE, null).gameObject);
        setup.garmentsController = DressupScroll(main, 0F, -330F, DressupItem(null, ActionObjectType.GARMENT, null).gameObject);
        setup.girlsController = DressupScroll(main, 430F, 0F, null);
        RectTransform girls = setup.girlsController.scrollContent;
        scene.buttons = new UnityEngine.UI.Button[] { DressupItem(girls, ActionObjectType.GIRL, config.defaultGirl),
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
        zoneConfig.sprite = garment.sprite = Resources.Load<Sprite>(id);
        zoneConfig.material = Resources.Load<Material>(id);
        garment.zoneOverrideList.Add(zoneConfig);
        return garment;
    }

    public static WardrobeConfigStatic DressupWardrobe(string id, params GarmentConfigStatic[] garments)
    {
        WardrobeConfigStatic wardrobe = ScriptableObject.CreateInstance<WardrobeConfigStatic>();
        wardrobe.id = id;
        wardrobe.garmentList.AddRange(garments);
        return wardrobe;
    }

    public static GirlConfigStatic DressupGirl(string id, HairVariant hair)
    {
        GirlConfigStatic girl = ScriptableObject.CreateInstance<GirlConfigStatic>();
        girl.id = id;
        girl.actionObjectType = ActionObjectType.GIRL;
        girl.skinMaterial = Resources.Load<Material>("skin_" + id);
        girl.hairVariant = hair;
        girl.animIdle = "Idle_" + id;
        return girl;
    }

    /// <summary>A live puppet: zones Hair, Top, Bottom, four skin zones, hair objects Short and Long.</summary>
    public static PuppetSetup DressupPuppet(GameObject parent)
    {
        PuppetSetup puppet = Make<PuppetSetup>("Puppet", parent);
        puppet.puppetAnimator = puppet.gameObject.AddComponent<Animator>();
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
        puppet.gameObject.SetActive(true);
        return puppet;
    }

    private static DressupActionObjectController DressupScroll(DressupMainActionZone main, float x, float y, GameObject itemPrefab)
    {
        DressupActionObjectController controller = Make<DressupActionObjectController>("Scroll", main.gameObject);
        controller.transform.localPosition = new Vector3(x, y, 0F);
        controller.itemPrefab = itemPrefab;
        controller.mainActionZone = main;
        controller.scrollContent = Child(controller.gameObject, "Content").AddComponent<RectTransform>();
        controller.scrollContent.sizeDelta = x == 0F ? new Vector2(800F, 110F) : new Vector2(110F, 600F);
        InfiniteScrollResizeBasedOnSprite scroll = controller.gameObject.AddComponent<InfiniteScrollResizeBasedOnSprite>();
        scroll.content = controller.scrollContent;
        scroll.horizontal = x == 0F;
        scroll.padding = 10F;
        controller.infiniteScroll = scroll;
        controller.gameObject.SetActive(true);
        return controller;
    }

    /// <summary>An item placed under content, or else an asset for Wardrobe/GarmentPrefabSetup (a garment is a 100x100 box).</summary>
    private static UnityEngine.UI.Button DressupItem(RectTransform content, ActionObjectType type, ToolConfigStatic config)
    {
        GameObject item = content == null ? EngineHost.CreateAsset("Item") : Child(content.gameObject, type.ToString());
        item.AddComponent<RectTransform>();
        UnityEngine.UI.Image image = item.AddComponent<UnityEngine.UI.Image>();
        DataToolConfigStatic data = item.AddComponent<DataToolConfigStatic>();
        data.toolConfigStatic = config;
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
        return item.AddComponent<UnityEngine.UI.Button>();
    }

    /// <summary>Drags item by input onto a world point (potential drag, begin drag upwards, ten moves), holds, no release.</summary>
    public static void DressupDrag(ActionObjectCollision item, Vector3 worldTarget, int holdFrames)
    {
        Vector3 from = Camera.main.WorldToScreenPoint(item.transform.position);
        Vector3 to = Camera.main.WorldToScreenPoint(worldTarget);
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(null);
        data.position = from;
        data.delta = new Vector2(0F, 12F);
        EngineHost.MouseDown(from);
        ((UnityEngine.EventSystems.IInitializePotentialDragHandler)item).OnInitializePotentialDrag(data);
        ((UnityEngine.EventSystems.IBeginDragHandler)item).OnBeginDrag(data);
        for (int i = 1; i <= 10 + holdFrames; i++)
        {
            EngineHost.MouseMove(Vector3.Lerp(from, to, i / 10F));
            EngineHost.Step();
        }
    }

    // region make-up
    /// <summary>
    /// An inactive make-up scene (sceneName "MakeUp") with its MakeUpManager: zone "lips" (components
    /// upper, lower; configs "red", "pink" for both) and zone "eyes" at x = 20 (component lid; config
    /// "blue", the default). Each zone plays "zone_" + id when it runs. Components are 1x1 boxes 2 apart.
    /// </summary>
    public static MakeUpScene MakeUpRig(bool checking)
    {
        MakeUpScene scene = Make<MakeUpScene>("MakeUp");
        scene.sceneName = "MakeUp";
        scene.makeUpManager = scene.gameObject.AddComponent<MakeUpManager>();
        scene.makeUpManager.checkIfCompletedCurrentActiveZone = checking;
        scene.makeUpManager.zonesConfiguration.Add(MakeUpZoneRig(scene.gameObject, "lips", 0F, new string[] { "upper", "lower" }, "red", "pink"));
        scene.makeUpManager.zonesConfiguration.Add(MakeUpZoneRig(scene.gameObject, "eyes", 20F, new string[] { "lid" }, "blue"));
        scene.makeUpManager.defaultComponentsConfigId.Add("blue");
        return scene;
    }

    public static MakeUpZoneConfiguration MakeUpZoneRig(GameObject parent, string id, float x, string[] componentIds, params string[] configIds)
    {
        GameObject go = new GameObject(id);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, 0F, 0F);
        MakeUpZoneConfiguration config = new MakeUpZoneConfiguration();
        config.zone = go.AddComponent<MakeUpZone>();
        config.zone.id = id;
        go.AddComponent<OnMakeUpRunZoneAudioTrigger>().audioId = "zone_" + id;
        config.zoneComponentsConfig = new System.Collections.Generic.List<MakeUpComponentsConfiguration>();
        for (int i = 0; i < componentIds.Length; i++)
        {
            GameObject c = new GameObject(componentIds[i]);
            c.transform.SetParent(go.transform, false);
            c.transform.localPosition = new Vector3(2F * i, 0F, 0F);
            MakeUpZoneComponent component = c.AddComponent<MakeUpZoneComponent>();
            component.id = componentIds[i];
            component.spriteRenderer = c.AddComponent<SpriteRenderer>();
            config.zone.components.Add(component);
        }
        for (int j = 0; j < configIds.Length; j++)
        {
            MakeUpComponentsConfiguration components = new MakeUpComponentsConfiguration();
            components.componetConfigId = configIds[j];
            components.componentsConfig = new System.Collections.Generic.List<MakeUpComponentToolConfig>();
            for (int i = 0; i < componentIds.Length; i++)
            {
                MakeUpComponentToolConfig tool = new MakeUpComponentToolConfig();
                tool.componentId = componentIds[i];
                tool.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0F, 0F, 4F, 4F), new Vector2(0.5F, 0.5F));
                tool.material = new Material((Shader)null);
                components.componentsConfig.Add(tool);
            }
            config.zoneComponentsConfig.Add(components);
        }
        return config;
    }

    /// <summary>A live PointPainter with a trigger box, parked far from everything.</summary>
    public static PointPainter Painter(PointPainterType type)
    {
        PointPainter painter = Make<PointPainter>(type.ToString());
        painter.type = type;
        painter.GetComponent<BoxCollider2D>().isTrigger = true;
        painter.transform.position = new Vector3(-100F, 0F, 0F);
        painter.gameObject.SetActive(true);
        return painter;
    }

    // region payments

    /// <summary>
    /// Unpaid store, images from stubs/ContentServer, and an active GUI root with a Scene, a MainGUI whose popup source
    /// holds POPUP_INFO and POPUP_PURCHASE_X1..X4 (X{n}: n product buttons and a restore button, as the prefabs have
    /// them), and the PaymentPopUpManager. Step once to start the scene.
    /// </summary>
    public static PaymentPopUpManager MakeStoreGui()
    {
        StoreService.Store.Reset();
        DebugManager.Instance.activeDebug = true;
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, "file://" + AppContext.BaseDirectory + "stubs/ContentServer");
        GameObject root = new GameObject("GUI");
        root.SetActive(false);
        root.AddComponent<Scene>().sceneName = "DressUp";
        com.CYNORIX.PopUpsManager.PopUpsSource source = root.AddComponent<com.CYNORIX.PopUpsManager.PopUpsSource>();
        com.CYNORIX.PopUpsManager.PopUpInfoLayer info = Make<com.CYNORIX.PopUpsManager.PopUpInfoLayer>("POPUP_INFO", root);
        info.popupId = PopupDefs.POPUP_INFO;
        info.text = info.gameObject.AddComponent<UnityEngine.UI.Text>();
        source.layers.Add(info);
        for (int n = 1; n <= 4; n++)
        {
            com.CYNORIX.PopUpsManager.PopUpLayer layer = Make<com.CYNORIX.PopUpsManager.PopUpLayer>("POPUP_PURCHASE_X" + n, root);
            layer.popupId = PopupDefs.POPUP_PURCHASE_X1 + (n - 1);
            PaymentsPopUpController controller = layer.gameObject.AddComponent<PaymentsPopUpController>();
            controller.buttons = new PaymentPopUpButton[n];
            for (int i = 0; i < n; i++)
            {
                PaymentPopUpButton button = Make<PaymentPopUpButton>("Product" + i, layer.gameObject);
                button.gameObject.AddComponent<UnityEngine.UI.Image>();
                button.gameObject.AddComponent<UnityEngine.UI.Button>();
                button.anim = button.gameObject.AddComponent<Animator>();
                new GameObject("Price").AddComponent<UnityEngine.UI.Text>().transform.SetParent(button.transform, false);
                button.spin = new GameObject("Spin");
                button.spin.transform.SetParent(button.transform, false);
                button.gameObject.SetActive(true);
                controller.buttons[i] = button;
            }
            controller.restoreButton = Make<PaymentPopUpRestoreButton>("Restore", layer.gameObject);
            controller.restoreButton.gameObject.AddComponent<UnityEngine.UI.Image>();
            controller.restoreButton.gameObject.AddComponent<UnityEngine.UI.Button>();
            controller.restoreButton.gameObject.SetActive(true);
            source.layers.Add(layer);
        }
        root.AddComponent<com.CYNORIX.GameManagerFramework.Base.MainGUI>().popupSource = source;
        PaymentPopUpManager manager = root.AddComponent<PaymentPopUpManager>();
        root.SetActive(true);
        return manager;
    }

    // region locks
    /// <summary>A lock entry of the payments config; idValues are parameterId, parameterValue pairs.</summary>
    public static LockConfigItem LockEntry(string sceneId, LockModeEnum mode, LockTriggerModeEnum trigger, int seconds, params string[] idValues)
    {
        LockConfigItem item = new LockConfigItem();
        item.sceneId = sceneId;
        item.lockMode = mode;
        item.sceneTargetTriggerMode = trigger;
        item.lockTargetTriggerTime = seconds;
        item.customParameters = new GenericParameterItem[idValues.Length / 2];
        for (int i = 0; i < item.customParameters.Length; i++)
        {
            item.customParameters[i] = new GenericParameterItem();
            item.customParameters[i].parameterId = idValues[2 * i];
            item.customParameters[i].parameterValue = idValues[2 * i + 1];
        }
        return item;
    }

    /// <summary>Replaces the lock entries of the active A/B config (read when a controller registers).</summary>
    public static void SetLocks(params LockConfigItem[] locks)
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.GetActiveABTestConfig().lockConfig = locks;
    }

    /// <summary>
    /// A LockControllerScene, started and run 2 frames, with overlay prefabs (assets) as a scene file wires them: the purchase
    /// overlay is a button; the video overlay has an image, two buttons, a price text, an animator and a
    /// loading child.
    /// </summary>
    public static LockControllerScene StartLockScene(string sceneId, PurchaseDefs purchaseId)
    {
        LockControllerScene lockScene = Make<LockControllerScene>(sceneId + "Lock");
        lockScene.sceneId = sceneId;
        lockScene.purchaseId = purchaseId;
        lockScene.lockScenePlaceholder = new GameObject("Placeholder").transform;
        GameObject purchase = EngineHost.CreateAsset("LockPurchase");
        purchase.AddComponent<UnityEngine.UI.Button>();
        lockScene.lockPurchasePrefab = purchase.AddComponent<LockScenePurchaseMode>();
        GameObject video = EngineHost.CreateAsset("LockVideo");
        LockSceneVideoMode mode = video.AddComponent<LockSceneVideoMode>();
        mode.purchaseImage = video.AddComponent<UnityEngine.UI.Image>();
        mode.purchaseButton = Child(video, "Purchase").AddComponent<UnityEngine.UI.Button>();
        mode.purchaseButtonAnimator = mode.purchaseButton.gameObject.AddComponent<Animator>();
        mode.rewardedVideoButton = Child(video, "Video").AddComponent<UnityEngine.UI.Button>();
        mode.priceTxt = Child(video, "Price").AddComponent<UnityEngine.UI.Text>();
        mode.loadingObject = Child(video, "Loading");
        lockScene.lockVideoPrefab = mode;
        lockScene.gameObject.SetActive(true);
        EngineHost.Run(2);
        return lockScene;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // region promo
    public static string ContentServerUrl { get { return "file://" + AppContext.BaseDirectory + "stubs/ContentServer"; } }

    public static HomeCollectionManager LoadHomeCollection()
    {
        DebugManager.Instance.activeDebug = true;
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, ContentServerUrl);
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_HOME_COLLECTION_SERVER_URL, ContentServerUrl);
        HomeCollectionManager home = HomeCollectionManager.Instance;
        EngineHost.Step();
        return home;
    }

    // 0.01 world units per pixel; screen (500, 500) is world (0, 0).
    public static Camera MainCamera()
    {
        EngineHost.SetScreen(1000, 1000);
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0F, 0F, -10F);
        return camera;
    }

    public static TouchCameraControl PanCamera(float minX, float maxX)
    {
        EngineHost.SetScreen(640, 1136);
        TouchCameraControl pan = Make<TouchCameraControl>("Camera");
        pan.gameObject.AddComponent<Camera>();
        pan.movementMin = new GameObject("Min").transform;
        pan.movementMin.position = new Vector3(minX, 0F, 0F);
        pan.movementMax = new GameObject("Max").transform;
        pan.movementMax.position = new Vector3(maxX, 0F, 0F);
        pan.gameObject.SetActive(true);
        EngineHost.Step();
        return pan;
    }

    public static InfiniteScrollResizeBasedOnSprite Scroll(params Vector2[] sizes)
    {
        InfiniteScrollResizeBasedOnSprite scroll = Make<InfiniteScrollResizeBasedOnSprite>();
        scroll.content = new GameObject("Content").AddComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(1000F, 1000F);
        foreach (Vector2 size in sizes)
        {
            RectTransform item = Make<UnityEngine.UI.Image>("Item", scroll.content.gameObject).gameObject.AddComponent<RectTransform>();
            item.gameObject.SetActive(true);
            item.sizeDelta = size;
        }
        return scroll;
    }

    public static ActionObjectDragFollow Follower(Vector3 home)
    {
        ActionObjectDragFollow follower = Make<ActionObjectDragFollow>();
        follower.transform.position = home;
        follower.InitPosition = home;
        follower.damping = 99F;
        follower.gameObject.SetActive(true);
        return follower;
    }
}
