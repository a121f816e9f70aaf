/*
 * Builds a dress-up scene in code and then plays one user's session against it. The scene root and
 * the GUI root are held inactive while the helpers create objects, configs and item assets and
 * every component field is assigned, so each component wakes with its references already set. Main
 * then switches the roots on and steps the host through six actions, ending with a photo confirmed
 * on a popup. Tap and Drag pass input straight to button listeners and drag handlers, and both
 * share the static camera to turn world positions into screen points.
 */
using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.PopUpsManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the host: builds the dress-up scene as its scene file would (blank placeholder art), wires
/// the game's classes as the inspector would, then drives one user's session by input. Everything
/// printed is the game's own log.
/// </summary>
public static class Program
{
    /// <summary>
    /// Shared by Drag and the step 5 click, which both convert world positions to screen points
    /// through it.
    /// </summary>
    static Camera _camera;

    public static void Main()
    {
        // Scene file: camera (1 world unit = 1 screen pixel), scene root and GUI root built inactive.
        _camera = Add<Camera>(new GameObject("Main Camera"));
        // Tagged MainCamera so Camera.main finds it. The orthographic size is half the view
        // height, so 384 spans 768 world units from top to bottom and a 768-pixel-tall screen
        // shows one unit per pixel. The camera sits at z = -10, facing the objects at z = 0.
        _camera.tag = "MainCamera";
        _camera.orthographicSize = 384f;
        _camera.transform.position = new Vector3(0f, 0f, -10f);
        // Both roots start inactive, so the components added below get no Awake, OnEnable or Start
        // until step 1 switches the roots on, by which time all their fields are assigned.
        GameObject root = new GameObject("DressupScene");
        root.SetActive(false);
        GameObject gui = new GameObject("GUI");
        gui.SetActive(false);

        // Assets: garments, wardrobes and girls.
        GarmentConfigStatic tshirt = Garment("top_tshirt", PuppetZone.Top);
        GarmentConfigStatic jeans = Garment("bottom_jeans", PuppetZone.Bottom);
        GarmentConfigStatic sneakers = Garment("shoes_sneakers", PuppetZone.Shoes);
        GarmentConfigStatic dress = Garment("dress_red", PuppetZone.Top);
        // The dress sits in Top and also lists Bottom in zoneDeactivateList and SkinLegs in
        // skinActivationList; no other garment sets either list.
        dress.zoneDeactivateList.Add(PuppetZone.Bottom);
        dress.skinActivationList.Add(PuppetSkinZone.SkinLegs);
        GarmentConfigStatic hat = Garment("hat_star", PuppetZone.Hair);
        WardrobeConfigStatic casual = Wardrobe("casual", tshirt, jeans, sneakers);
        WardrobeConfigStatic party = Wardrobe("party", dress, hat, sneakers);
        GirlConfigStatic anna = Girl("girl_anna", HairVariant.Long);
        GirlConfigStatic bea = Girl("girl_bea", HairVariant.Short);

        // Popups and GUI.
        PopUpsSource popups = Add<PopUpsSource>(gui);
        Add<MainGUI>(gui).popupSource = popups;
        PopupConfirmationLayer confirmation = Add<PopupConfirmationLayer>(Child("PopupConfirmation", gui));
        confirmation.popupId = PopupDefs.POPUP_CONFIRMATION;
        confirmation.text = Add<Text>(Child("Text", confirmation.gameObject));
        Button okButton = Add<Button>(Child("OK", confirmation.gameObject));
        okButton.onClick.AddListener(confirmation.OkClicked);
        Add<Button>(Child("Cancel", confirmation.gameObject)).onClick.AddListener(confirmation.CancelClicked);
        PopUpInfoLayer info = Add<PopUpInfoLayer>(Child("PopupInfo", gui));
        info.popupId = PopupDefs.POPUP_INFO;
        info.text = Add<Text>(Child("Text", info.gameObject));
        Add<Button>(Child("OK", info.gameObject)).onClick.AddListener(info.Close);
        popups.layers.Add(confirmation);
        popups.layers.Add(info);
        confirmation.gameObject.SetActive(false);
        info.gameObject.SetActive(false);

        // Scene components.
        DressupScene scene = Add<DressupScene>(root);
        DressupSetup setup = Add<DressupSetup>(root);
        scene.sceneName = ScenesDefinitions.SCENE_DRESSUP;
        scene.dressupSetup = setup;
        scene.help = Child("Help", root);
        DressupSceneConfig config = Add<DressupSceneConfig>(Child("Config", root));
        config.defaultGirl = anna;
        config.defaultWardrobe = casual;
        config.wardrobesConfig.Add(casual);
        config.wardrobesConfig.Add(party);
        // stateInit is the scene's only state and is given both the config and the setup.
        DressupStateInit stateInit = Add<DressupStateInit>(Child("StateInit", root));
        stateInit.sceneConfig = config;
        stateInit.sceneSetup = setup;
        scene.states.Add(stateInit);

        PuppetSetup puppet = Puppet(root);
        // Scroll taps on wardrobe, girl and photo items reach this zone through OnItemClicked, and
        // garmentZone holds a reference to it as well.
        DressupMainActionZone main = Add<DressupMainActionZone>(Child("MainActionZone", root));
        main.scene = scene;
        main.sceneSetup = setup;
        main.puppetSetup = puppet;
        main.popupSource = popups;
        main.photoSessionManager = Add<PhotoSessionManager>(Child("PhotoSession", root));
        main.audioIdDropInZone = "drop_garment";
        main.audioIdTouchGirlButton = "touch_girl";
        main.curtainAnimator = Add<Animator>(Child("Curtain", root));

        // The garment zone and the puppet share local position (0, 40) under the root, so the 300
        // by 560 trigger box is centred on the puppet.
        GarmentActionZone garmentZone = Add<GarmentActionZone>(Child("GarmentZone", root, 0f, 40f));
        BoxCollider2D zoneBox = garmentZone.GetComponent<BoxCollider2D>();
        // ActionZoneCollision.Start warns when this collider is not a trigger.
        zoneBox.isTrigger = true;
        zoneBox.size = new Vector2(300f, 560f);
        // With releaseRequired set, a garment acts on release inside the box rather than on
        // entering it. GARMENT has to be listed, because an empty allowedActionObjectTypes allows
        // no type at all.
        garmentZone.releaseRequired = true;
        garmentZone.allowedActionObjectTypes.Add(ActionObjectType.GARMENT);
        garmentZone.mainActionZone = main;
        garmentZone.particles = Add<ParticlesController>(garmentZone.gameObject);
        Add<ParticleSystem>(Child("Sparkles", garmentZone.gameObject));

        // Its only listed zone is Top, so step 5's click on this 60 by 60 box at (200, 100)
        // targets that zone alone.
        PuppetZoneClear clearTop = Add<PuppetZoneClear>(Child("ClearTop", root, 200f, 100f));
        clearTop.GetComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
        clearTop.puppetSetup = puppet;
        clearTop.puppetZones.Add(PuppetZone.Top);

        // Scrolls: wardrobes (left), garments (bottom, animated), girls and photo (right, placed in the scene).
        setup.dressupMainActionZone = main;
        setup.dressupConfig = config;
        // Wardrobes sit on the left at x = -430 and girls on the right at x = 430, both vertical
        // with 110 by 600 content. Garments run horizontally at y = -330 with 800 by 110 content.
        setup.wardrobesController = Scroll("Wardrobes", root, -430f, 0f, false, WardrobeItem(), main);
        setup.garmentsController = Scroll("Garments", root, 0f, -330f, true, GarmentItem(), main);
        setup.garmentsScrollAnimator = Add<Animator>(setup.garmentsController.gameObject);
        // Girls have no item asset: DressupActionObjectController.Start instead registers the
        // children that SceneItem places under its content.
        setup.girlsController = Scroll("Girls", root, 430f, 0f, false, null, main);
        Button annaButton = SceneItem(setup.girlsController, ActionObjectType.GIRL, anna);
        Button beaButton = SceneItem(setup.girlsController, ActionObjectType.GIRL, bea);
        Button photoButton = SceneItem(setup.girlsController, ActionObjectType.PHOTO, null);
        scene.buttons = new Button[] { annaButton, beaButton, photoButton };

        // 1. Scene start.
        gui.SetActive(true);
        // The GUI goes active first, so its components wake before the scene root's components.
        root.SetActive(true);
        EngineHost.Run(2);

        // 2. A garment dragged from its scroll onto the girl and released there.
        ActionObjectCollision garment = (ActionObjectCollision)setup.garmentsController.actionObjects[0];
        Drag(garment, garmentZone.transform.position);
        EngineHost.RunSeconds(1f);

        // 3. A wardrobe chosen.
        Tap(setup.wardrobesController.actionObjects[1].GetComponent<Button>());
        EngineHost.RunSeconds(1f);

        // 4. A girl chosen.
        Tap(beaButton);
        EngineHost.RunSeconds(1f);

        // 5. A zone cleared: click released on the clear button of the top zone.
        Vector3 clearAt = _camera.WorldToScreenPoint(clearTop.transform.position);
        EngineHost.MouseDown(clearAt);
        EngineHost.MouseUp(clearAt);
        EngineHost.Step();

        // 6. A photo taken: photo item, then OK on the confirmation popup.
        Tap(photoButton);
        EngineHost.Run(2);
        Tap(okButton);
        EngineHost.RunSeconds(2f);
    }

    // ---- input, as the EventSystem and the touch screen would deliver it ----

    static void Tap(Button button)
    {
        // A disabled button is skipped, since a real click on it would do nothing.
        if (button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    static void Drag(ActionObjectCollision item, Vector3 worldTarget)
    {
        // Both ends are in screen pixels, since pointer events carry screen positions.
        Vector3 from = _camera.WorldToScreenPoint(item.transform.position);
        Vector3 to = _camera.WorldToScreenPoint(worldTarget);
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = from;
        EngineHost.MouseDown(from);
        ((IInitializePotentialDragHandler)item).OnInitializePotentialDrag(data);
        // A first 12-pixel move, past the EventSystem's default 10-pixel drag threshold, comes
        // before OnBeginDrag, as in a real drag.
        data.delta = new Vector2(0f, 12f);
        data.position = data.position + data.delta;
        ((IBeginDragHandler)item).OnBeginDrag(data);
        // Ten moves to the target, then ten frames held there.
        for (int i = 1; i <= 20; i++)
        {
            Vector3 p = Vector3.Lerp(from, to, i / 10f);
            // delta is the change since the last reported position; the cast to Vector2 drops z.
            data.delta = (Vector2)p - data.position;
            data.position = p;
            EngineHost.MouseMove(p);
            ((IDragHandler)item).OnDrag(data);
            EngineHost.Step();
        }
        // The release comes before OnEndDrag, following the EventSystem's order for a finished
        // drag.
        EngineHost.MouseUp(to);
        ((IEndDragHandler)item).OnEndDrag(data);
    }

    // ---- scene-file helpers ----

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    static GameObject Child(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, (x, y) is measured from the parent: GarmentZone at (0,
        // 40) under the root at the origin ends up at world (0, 40).
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static GarmentConfigStatic Garment(string id, PuppetZone zone)
    {
        GarmentConfigStatic garment = ScriptableObject.CreateInstance<GarmentConfigStatic>();
        garment.id = id;
        garment.actionObjectType = ActionObjectType.GARMENT;
        // Resources.Load returns null when no asset exists at that path. The zone override reuses
        // the garment's sprite and loads a material from the same path.
        garment.sprite = Resources.Load<Sprite>("Dressup/" + id);
        GarmentZoneConfig zoneConfig = new GarmentZoneConfig();
        zoneConfig.zone = zone;
        zoneConfig.sprite = garment.sprite;
        zoneConfig.material = Resources.Load<Material>("Dressup/" + id);
        garment.zoneOverrideList.Add(zoneConfig);
        return garment;
    }

    static WardrobeConfigStatic Wardrobe(string id, params GarmentConfigStatic[] garments)
    {
        WardrobeConfigStatic wardrobe = ScriptableObject.CreateInstance<WardrobeConfigStatic>();
        wardrobe.id = id;
        wardrobe.actionObjectType = ActionObjectType.WARDROBE;
        wardrobe.sprite = Resources.Load<Sprite>("Dressup/" + id);
        wardrobe.garmentList.AddRange(garments);
        return wardrobe;
    }

    static GirlConfigStatic Girl(string id, HairVariant hair)
    {
        GirlConfigStatic girl = ScriptableObject.CreateInstance<GirlConfigStatic>();
        girl.id = id;
        girl.actionObjectType = ActionObjectType.GIRL;
        girl.sprite = Resources.Load<Sprite>("Dressup/" + id);
        girl.skinMaterial = Resources.Load<Material>("Dressup/skin_" + id);
        girl.hairVariant = hair;
        girl.animIdle = "Idle";
        girl.animTargetTrigger = "Happy";
        return girl;
    }

    static PuppetSetup Puppet(GameObject root)
    {
        PuppetSetup puppet = Add<PuppetSetup>(Child("Puppet", root, 0f, 40f));
        puppet.puppetAnimator = Add<Animator>(puppet.gameObject);
        // Builds four clothing zones, four skin zones and both hair variants, each on its own
        // child named after its enum value, such as SkinLegs or HairShort.
        PuppetZone[] zones = new PuppetZone[] { PuppetZone.Hair, PuppetZone.Top, PuppetZone.Bottom, PuppetZone.Shoes };
        for (int i = 0; i < zones.Length; i++)
        {
            PuppetZoneConfig zone = new PuppetZoneConfig();
            zone.zone = zones[i];
            zone.zoneRenderer = Add<SpriteRenderer>(Child(zones[i].ToString(), puppet.gameObject));
            puppet.puppetZoneList.Add(zone);
        }
        PuppetSkinZone[] skins = new PuppetSkinZone[] { PuppetSkinZone.SkinNeck, PuppetSkinZone.SkinRightHand, PuppetSkinZone.SkinLeftHand, PuppetSkinZone.SkinLegs };
        for (int i = 0; i < skins.Length; i++)
        {
            PuppetSkinZoneConfig skin = new PuppetSkinZoneConfig();
            skin.zone = skins[i];
            skin.zoneRenderer = Add<SpriteRenderer>(Child(skins[i].ToString(), puppet.gameObject));
            puppet.puppetSkinZoneList.Add(skin);
        }
        HairVariant[] hairs = new HairVariant[] { HairVariant.Short, HairVariant.Long };
        for (int i = 0; i < hairs.Length; i++)
        {
            HairVariantConfig hair = new HairVariantConfig();
            hair.hairVariant = hairs[i];
            hair.gameObject = Child("Hair" + hairs[i], puppet.gameObject);
            puppet.hairZoneList.Add(hair);
        }
        return puppet;
    }

    static DressupActionObjectController Scroll(string name, GameObject root, float x, float y, bool horizontal, GameObject itemPrefab, DressupMainActionZone main)
    {
        GameObject go = Child(name + "Scroll", root, x, y);
        RectTransform content = Add<RectTransform>(Child("Content", go));
        // The content is long along the scroll axis, 800 wide when horizontal or 600 tall when
        // vertical, and 110 across.
        content.sizeDelta = horizontal ? new Vector2(800f, 110f) : new Vector2(110f, 600f);
        InfiniteScrollResizeBasedOnSprite scroll = Add<InfiniteScrollResizeBasedOnSprite>(go);
        scroll.content = content;
        scroll.horizontal = horizontal;
        scroll.padding = 10f;
        DressupActionObjectController controller = Add<DressupActionObjectController>(go);
        controller.itemPrefab = itemPrefab;
        controller.scrollContent = content;
        controller.infiniteScroll = scroll;
        controller.mainActionZone = main;
        return controller;
    }

    static GameObject WardrobeItem()
    {
        GameObject item = EngineHost.CreateAsset("WardrobeItem");
        Add<RectTransform>(item);
        WardrobePrefabSetup setup = Add<WardrobePrefabSetup>(item);
        setup.image = Add<Image>(item);
        setup.data = Add<DataToolConfigStatic>(item);
        // These components match what DressupActionObjectController needs from itemPrefab: the
        // ActionObject for registration, the Button for the tap listener, and the setup script.
        setup.actionObject = Add<ActionObject>(item);
        Add<Button>(item);
        return item;
    }

    static GameObject GarmentItem()
    {
        GameObject item = EngineHost.CreateAsset("GarmentItem");
        Add<RectTransform>(item);
        GarmentPrefabSetup setup = Add<GarmentPrefabSetup>(item);
        setup.image = Add<Image>(item);
        setup.data = Add<DataToolConfigStatic>(item);
        // Garments get a draggable ActionObjectCollision with damping 10 instead of a plain
        // ActionObject, so they can be dropped on the garment zone.
        ActionObjectCollision drag = Add<ActionObjectCollision>(item);
        drag.damping = 10f;
        setup.actionObject = drag;
        item.GetComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
        Add<Button>(item);
        return item;
    }

    static Button SceneItem(DressupActionObjectController controller, ActionObjectType type, ToolConfigStatic config)
    {
        // Placed under the scroll's content so the controller's Start registers it. It gets data
        // only when a config exists; the photo item has none and loads its sprite as photo.
        GameObject item = Child(type.ToString(), controller.scrollContent.gameObject);
        Add<RectTransform>(item);
        Add<Image>(item).sprite = Resources.Load<Sprite>("Dressup/" + (config != null ? config.id : "photo"));
        Add<ActionObject>(item).type = type;
        if (config != null)
        {
            DataToolConfigStatic data = Add<DataToolConfigStatic>(item);
            data.id = config.id;
            data.toolConfigStatic = config;
        }
        return Add<Button>(item);
    }
}
