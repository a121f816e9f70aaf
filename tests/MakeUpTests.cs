/*
 * Tests the make-up scene built by MakeUpRig: zones of components are painted by a PointPainter,
 * tool configurations are chosen by id through ApplyComponentConfiguration, and Reset restores the
 * starting state. Touch drives painting by moving the painter onto a component for one frame and
 * then off to x = -100, so each call is one separate contact. Zone, Part and Tool index into
 * makeUpManager.zonesConfiguration. In the rig, zone 0 reports itself as lips, and zone 1 owns the
 * blue configuration and the zone_eyes sound and is painted with a default at start. Only the lock
 * test uses MakeUpRig(true), and it expects zone completions to count toward the scene lock.
 */
using UnityEngine;
using Xunit;

public class MakeUpTests : TestKit
{
    // A lock controller for the make-up scene that shows whether the lock manager locked it.
    class MakeUpLockProbe : LockController
    {
        /// <summary>
        /// Reads the base controller's _locked flag, so the test can check after each completion
        /// whether the lock manager locked the make-up scene.
        /// </summary>
        public bool Locked { get { return _locked; } }
    }

    static MakeUpScene Started(bool checking)
    {
        // Activating the rig's GameObject and stepping one frame runs the scene's startup before
        // any test touches it.
        MakeUpScene scene = MakeUpRig(checking);
        scene.gameObject.SetActive(true);
        EngineHost.Step();
        return scene;
    }

    static MakeUpZone Zone(MakeUpScene scene, int index)
    {
        return scene.makeUpManager.zonesConfiguration[index].zone;
    }

    static SpriteRenderer Part(MakeUpScene scene, int zone, int component)
    {
        return Zone(scene, zone).components[component].spriteRenderer;
    }

    static MakeUpComponentToolConfig Tool(MakeUpScene scene, int zone, int config, int component)
    {
        // Indexes zone, then configuration within that zone, then component within that
        // configuration. Tool(scene, 1, 0, 0) is the first component's tool in zone 1's first
        // configuration.
        return scene.makeUpManager.zonesConfiguration[zone].zoneComponentsConfig[config].componentsConfig[component];
    }

    // Moves the painter onto a component for one frame, then away.
    static void Touch(PointPainter painter, SpriteRenderer part)
    {
        painter.transform.position = part.transform.position;
        EngineHost.Step();
        // Moving away in a second frame ends the contact, so the next Touch on the same component
        // counts as a new one.
        painter.transform.position = new Vector3(-100F, 0F, 0F);
        EngineHost.Step();
    }

    [Fact]
    public void Start_PaintsDefaults_RunsFirstConfig_StopsOthers()
    {
        MakeUpScene scene = Started(false);
        // Zone 1's first configuration is painted before any touch. Zone 0 gets its sprite only
        // when touched, and the eraser leaves a component that holds only its starting default.
        Assert.Same(Tool(scene, 1, 0, 0).sprite, Part(scene, 1, 0).sprite);

        Touch(Painter(PointPainterType.NORMAL), Part(scene, 0, 0));
        Assert.Same(Tool(scene, 0, 0, 0).sprite, Part(scene, 0, 0).sprite);

        Touch(Painter(PointPainterType.ERASER), Part(scene, 1, 0));
        Assert.Same(Tool(scene, 1, 0, 0).sprite, Part(scene, 1, 0).sprite);
    }

    [Fact]
    public void ToolChosen_RunsZoneWithMaterial_PlaysItsSound_UnknownIdChangesNothing()
    {
        MakeUpScene scene = Started(false);
        PointPainter painter = Painter(PointPainterType.NORMAL);
        // This material is only compared by reference, to show that the passed material reaches
        // the painted component.
        Material custom = new Material((Shader)null);

        // Applying blue returns zone 1, plays its sound and makes zone 1 paint with the passed
        // material. It also stops zone 0, so touching zone 0 paints nothing.
        Assert.Same(Zone(scene, 1), scene.makeUpManager.ApplyComponentConfiguration("blue", custom));
        Assert.Contains("[AudioSource] play Audio/zone_eyes", _log.ToString());
        Touch(painter, Part(scene, 1, 0));
        Assert.Same(custom, Part(scene, 1, 0).material);
        Touch(painter, Part(scene, 0, 0));
        Assert.Null(Part(scene, 0, 0).sprite);

        // An unknown id returns null and changes nothing. The eraser then clears the component
        // painted earlier with blue.
        Assert.Null(scene.makeUpManager.ApplyComponentConfiguration("nope"));
        Touch(Painter(PointPainterType.ERASER), Part(scene, 1, 0));
        Assert.Null(Part(scene, 1, 0).sprite);
    }

    [Fact]
    public void Painting_CompletesZoneOnceUntilNextApply_EraserClears_SceneCountLocksAtThree()
    {
        // paymentsConfig.json: MakeUp locks on MIX with CompletedZonesCount 3 (or after 300 s).
        MakeUpScene scene = MakeUpRig(true);
        // The probe is a child of the scene with the make-up scene and purchase ids, and it is
        // activated before the scene.
        MakeUpLockProbe probe = Make<MakeUpLockProbe>("Lock", scene.gameObject);
        probe.sceneId = ScenesDefinitions.SCENE_MAKEUP;
        probe.purchaseId = PurchaseDefs.SCENE_MAKEUP;
        probe.gameObject.SetActive(true);
        scene.gameObject.SetActive(true);
        EngineHost.Step();
        int completed = 0;
        // Every completion must come from the lips zone; completed counts them toward the
        // threshold of three.
        scene.makeUpManager.OnCompleted += delegate(string zoneId) { Assert.Equal("lips", zoneId); completed++; };
        PointPainter painter = Painter(PointPainterType.NORMAL);

        // A zone completes only once both of its components are painted. One touch leaves the
        // count at 0, the second component completes it, and touching the first again adds
        // nothing.
        Touch(painter, Part(scene, 0, 0));
        Assert.Equal(0, completed);
        Touch(painter, Part(scene, 0, 1));
        Touch(painter, Part(scene, 0, 0));
        EngineHost.Run(5);
        Assert.Equal(1, completed);
        // Erasing one component clears its sprite and resets the zone's completedComponents flag.
        Touch(Painter(PointPainterType.ERASER), Part(scene, 0, 1));
        Assert.Null(Part(scene, 0, 1).sprite);
        Assert.False(Zone(scene, 0).completedComponents);

        // Each newly applied configuration allows one more completion. Pink brings the count to 2
        // and the scene is still unlocked; red brings it to 3, which matches the entry's
        // CompletedZonesCount and locks.
        string[] next = { "pink", "red" };
        for (int i = 0; i < next.Length; i++)
        {
            Assert.False(probe.Locked);
            scene.makeUpManager.ApplyComponentConfiguration(next[i]);
            Touch(painter, Part(scene, 0, 0));
            Touch(painter, Part(scene, 0, 1));
        }
        Assert.Equal(3, completed);
        Assert.True(probe.Locked);
    }

    [Fact]
    public void Reset_CleansZones_RepaintsDefaults_RerunsLastSimpleZoneWithItsMaterial()
    {
        MakeUpScene scene = Started(false);
        PointPainter painter = Painter(PointPainterType.NORMAL);
        Touch(painter, Part(scene, 0, 0));
        Material custom = new Material((Shader)null);
        scene.makeUpManager.ApplyComponentConfiguration("blue", custom);
        Touch(painter, Part(scene, 1, 0));

        // Reset clears zone 0 and repaints zone 1 with its tool's own material. It then reruns
        // blue, the last configuration applied, so the next touch on zone 1 uses the custom
        // material again.
        scene.makeUpManager.Reset();

        Assert.Null(Part(scene, 0, 0).sprite);
        Assert.Same(Tool(scene, 1, 0, 0).material, Part(scene, 1, 0).material);
        Touch(painter, Part(scene, 1, 0));
        Assert.Same(custom, Part(scene, 1, 0).material);
    }

    [Fact]
    public void PointPainter_TaggedByType_ActivateAndDeactivateSwitchCollider()
    {
        Assert.Equal(Tags.POINT_ERASER, Painter(PointPainterType.ERASER).tag);
        PointPainter painter = Painter(PointPainterType.NORMAL);
        Assert.Equal(Tags.POINT_PAINTER, painter.tag);
        string events = "";
        painter.OnActivate += delegate(PointPainter p) { events += "on "; };
        painter.OnDeactivate += delegate(PointPainter p) { events += "off "; };

        // Deactivation disables the Collider2D and raises OnDeactivate; Activate re-enables it and
        // raises OnActivate, so events records off before on.
        painter.Dectivate();
        Assert.False(painter.GetComponent<Collider2D>().enabled);
        painter.Activate();
        Assert.True(painter.GetComponent<Collider2D>().enabled);
        Assert.Equal("off on ", events);
    }

    [Fact]
    public void TextureDrop_TouchPutsSpriteOnTarget_AndPlaysSound()
    {
        // A main camera and an active Scene are set up first. The test expects a mouse-down at
        // screen point (500, 500) to land on the drop object and copy its sprite to the target.
        MainCamera();
        Make<Scene>("Scene").gameObject.SetActive(true);
        TextureDropOnTouch drop = Make<TextureDropOnTouch>("Lipstick");
        drop.sprite = Resources.Load<Sprite>("lipstick");
        drop.target = new GameObject("Face").AddComponent<SpriteRenderer>();
        drop.gameObject.AddComponent<OnTextureDroppedAudioTrigger>().audioId = "drop";
        drop.gameObject.SetActive(true);
        EngineHost.Step();

        EngineHost.MouseDown(new Vector3(500F, 500F, 10F));

        Assert.Same(drop.sprite, drop.target.sprite);
        Assert.Contains("[AudioSource] play Audio/drop", _log.ToString());
    }

    [Fact]
    public void ResetBeforeAwake_DoesNothing_DuplicateConfigIds_FailAwake()
    {
        MakeUpScene scene = MakeUpRig(false);
        // Reset before activation does nothing, so zone 1 has no sprite yet. Renaming zone 1's
        // first configuration to red, an id another zone already uses, makes activation log an
        // ArgumentException.
        scene.makeUpManager.Reset();
        Assert.Null(Part(scene, 1, 0).sprite);
        scene.makeUpManager.zonesConfiguration[1].zoneComponentsConfig[0].componetConfigId = "red";
        scene.gameObject.SetActive(true);
        Assert.Contains("[Error] System.ArgumentException", _log.ToString());
    }

    [Fact]
    public void KnownIdWithNullList_StopsOthers_KeepsLastApplied()
    {
        MakeUpScene scene = MakeUpRig(false);
        // An added configuration with no component list still selects zone 1 and stops zone 0, but
        // plays no zone sound.
        MakeUpComponentsConfiguration empty = new MakeUpComponentsConfiguration();
        empty.componetConfigId = "empty";
        scene.makeUpManager.zonesConfiguration[1].zoneComponentsConfig.Add(empty);
        scene.gameObject.SetActive(true);
        EngineHost.Step();
        PointPainter painter = Painter(PointPainterType.NORMAL);

        Assert.Same(Zone(scene, 1), scene.makeUpManager.ApplyComponentConfiguration("empty"));
        Assert.DoesNotContain("zone_eyes", _log.ToString());
        Touch(painter, Part(scene, 0, 0));
        Assert.Null(Part(scene, 0, 0).sprite);

        // After Reset, touching zone 0 paints its first tool's sprite again.
        scene.makeUpManager.Reset();
        Touch(painter, Part(scene, 0, 0));
        Assert.Same(Tool(scene, 0, 0, 0).sprite, Part(scene, 0, 0).sprite);
    }
}
