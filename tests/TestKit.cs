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

    // region promo
    /// <summary>The content-server folder copied to the output, as the file:// URL the debug params take.</summary>
    public static string ContentServerUrl { get { return "file://" + AppContext.BaseDirectory + "stubs/ContentServer"; } }

    /// <summary>Points JsonSource at the content-server folder and lets HomeCollectionManager read its config.</summary>
    public static HomeCollectionManager LoadHomeCollection()
    {
        DebugManager.Instance.activeDebug = true;
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, ContentServerUrl);
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_HOME_COLLECTION_SERVER_URL, ContentServerUrl);
        HomeCollectionManager home = HomeCollectionManager.Instance;
        EngineHost.Step();
        return home;
    }

    /// <summary>Camera tagged MainCamera at z -10 on a 1000x1000 screen: 0.01 world units per pixel.</summary>
    public static Camera MainCamera()
    {
        EngineHost.SetScreen(1000, 1000);
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0F, 0F, -10F);
        return camera;
    }

    /// <summary>A started TouchCameraControl camera on a 640-pixel-wide screen (one unit per pixel), bounded in x.</summary>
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

    /// <summary>A scroll over a 1000x1000 content holding one Image element per size.</summary>
    public static InfiniteScrollResizeBasedOnSprite Scroll(params Vector2[] sizes)
    {
        InfiniteScrollResizeBasedOnSprite scroll = Make<InfiniteScrollResizeBasedOnSprite>("Scroll");
        scroll.content = new GameObject("Content").AddComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(1000F, 1000F);
        for (int i = 0; i < sizes.Length; i++)
        {
            RectTransform item = new GameObject("Item" + i).AddComponent<RectTransform>();
            item.gameObject.AddComponent<UnityEngine.UI.Image>();
            item.SetParent(scroll.content, false);
            item.sizeDelta = sizes[i];
        }
        return scroll;
    }

    /// <summary>A live follower that snaps to its target in one step (damping x frame time >= 1).</summary>
    public static ActionObjectDragFollow Follower(Vector3 home)
    {
        ActionObjectDragFollow follower = Make<ActionObjectDragFollow>("Follower");
        follower.transform.position = home;
        follower.InitPosition = home;
        follower.damping = 99F;
        follower.gameObject.SetActive(true);
        return follower;
    }
}
