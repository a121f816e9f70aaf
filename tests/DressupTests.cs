using System;
using System.IO;
using AnalyticsService;
using GalleryService;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DressupTests : TestKit
{
    static DressupRig Started()
    {
        Analytics.Events.Clear();
        DressupRig rig = DressupScene();
        rig.root.SetActive(true);
        EngineHost.Step();
        return rig;
    }

    /// <summary>A DressUp lock firing at an action count: it shows the scene's action events.</summary>
    static LockControllerScene LockAtActions(int count)
    {
        SetLocks(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.EVENT_TRIGGER, 1, "ActionCount", count.ToString()));
        return StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
    }

    static string Capture(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    static SpriteRenderer Zone(DressupRig rig, PuppetZone zone) { return rig.puppet.puppetZoneList[(int)zone].zoneRenderer; }
    static GarmentConfigStatic Config(DressupRig rig, int wardrobe, int garment) { return rig.config.wardrobesConfig[wardrobe].garmentList[garment]; }
    static SpriteRenderer Skin(DressupRig rig, int i) { return rig.puppet.puppetSkinZoneList[i].zoneRenderer; }
    static bool Hair(DressupRig rig, HairVariant v) { return rig.puppet.hairZoneList[(int)v].gameObject.activeSelf; }
    static ActionObjectCollision Item(DressupRig rig, int i) { return (ActionObjectCollision)rig.setup.garmentsController.actionObjects[i]; }
    static string Id(ActionObject ao) { return ao.GetComponent<DataToolConfigStatic>().id; }
    static bool Playing(Animator animator, string state) { return animator.GetCurrentAnimatorStateInfo(0).IsName(state); }
    static int Objectives() { return Analytics.Events.Count; }

    [Fact]
    public void Job1_SceneStart_BuildsScrolls_SelectsDefaultWardrobe_DressesDefaultGirl()
    {
        DressupRig rig = Started();
        DressupActionObjectController wardrobes = rig.setup.wardrobesController;
        Assert.Equal(new[] { "casual", "party" }, new[] { Id(wardrobes.actionObjects[0]), Id(wardrobes.actionObjects[1]) });
        Assert.Same(wardrobes.actionObjects[0], wardrobes.currentSelectedAO);
        Assert.Equal(new[] { "top", "bottom" }, new[] { Id(Item(rig, 0)), Id(Item(rig, 1)) });
        Assert.Equal(new Vector2(0F, -130F), ((RectTransform)wardrobes.actionObjects[1].transform).anchoredPosition);
        Assert.Equal(new Vector2(-230F, 0F), ((RectTransform)Item(rig, 1).transform).anchoredPosition);
        Assert.Same(rig.scene, com.CYNORIX.GameManagerFramework.Base.GameManager.Instance.currentScene);
        Assert.True(Hair(rig, HairVariant.Long));
        Assert.True(Playing(rig.puppet.puppetAnimator, "Idle_anna"));
        Assert.Same(rig.config.defaultGirl.skinMaterial, Skin(rig, 0).material);
    }

    [Fact]
    public void Job2_GarmentDraggedOntoGirl_IsWorn_Reported_AndGlidesHome()
    {
        DressupRig rig = Started();
        LockControllerScene lockScene = LockAtActions(1);
        ActionObjectCollision top = Item(rig, 0);
        Vector3 home = top.transform.position;
        string log = Capture(delegate { DressupDrag(top, rig.zone.transform.position, 2); });

        Assert.Same(Config(rig, 0, 0).sprite, Zone(rig, PuppetZone.Top).sprite);
        Assert.Contains("[AudioSource] play Audio/drop", log);
        Assert.Contains("[AudioSource] play Audio/voice_dressup_generic", log);
        Assert.True(rig.zone.GetComponent<ParticleSystem>().isPlaying);
        Assert.NotNull(lockScene._lockScenePurchaseModeInstance);
        Assert.False(rig.setup.garmentsController.IsIdle());

        EngineHost.MouseUp(Camera.main.WorldToScreenPoint(top.transform.position));
        EngineHost.Step();
        Assert.False(rig.setup.garmentsController.IsIdle());
        EngineHost.RunSeconds(1F);
        Assert.True(rig.setup.garmentsController.IsIdle());
        Assert.Equal(home, top.transform.position);

        // With releaseRequired the zone acts only on release inside it.
        rig.zone.releaseRequired = true;
        DressupDrag(Item(rig, 1), rig.zone.transform.position, 2);
        Assert.Null(Zone(rig, PuppetZone.Bottom).sprite);
        EngineHost.MouseUp(Camera.main.WorldToScreenPoint(rig.zone.transform.position));
        Assert.Same(Config(rig, 0, 1).sprite, Zone(rig, PuppetZone.Bottom).sprite);
    }

    [Fact]
    public void Counters_UniqueOnce_PointsOnce_ObjectiveRestartsFromTotal()
    {
        DressupRig rig = Started();
        rig.scene.garmentsForScenePoints = 2;
        rig.main.SetupGarment(Config(rig, 0, 0));
        rig.main.SetupGarment(Config(rig, 0, 0));
        Assert.Equal(1, Objectives());
        Assert.Equal(0, new UserDataController().GetUserPendingPoints());
        rig.main.SetupGarment(Config(rig, 0, 1));
        Assert.Equal(50, new UserDataController().GetUserPendingPoints());
        rig.main.SetupGarment(Config(rig, 0, 1));
        Assert.Equal(2, Objectives());
        Assert.Equal(50, new UserDataController().GetUserPendingPoints());

        // Threshold 5 from the mark at total 4: 16 tracks and becomes the mark (not 9), so 20 does not, 21 does.
        rig.scene.garmentsForScenePoints = 5;
        rig.scene.CheckObjectives(16, 2);
        rig.scene.CheckObjectives(20, 2);
        Assert.Equal(3, Objectives());
        rig.scene.CheckObjectives(21, 2);
        Assert.Equal(4, Objectives());
    }

    [Fact]
    public void Job3_WardrobeChosen_SwapsGarments_ABusyTapOnlyCounts()
    {
        DressupRig rig = Started();
        LockControllerScene lockScene = LockAtActions(2);
        rig.setup.wardrobesController.actionObjects[1].GetComponent<Button>().onClick.Invoke();
        Assert.False(rig.photoButton.interactable);
        Assert.True(Playing(rig.setup.garmentsScrollAnimator, "GarmentScrollDoOut"));
        EngineHost.RunSeconds(0.5F);
        Assert.Equal(new[] { "dress", "hat" }, new[] { Id(Item(rig, 0)), Id(Item(rig, 1)) });
        Assert.True(Playing(rig.setup.garmentsScrollAnimator, "GarmentScrollDoIn"));
        Assert.True(rig.photoButton.interactable);
        Assert.Null(lockScene._lockScenePurchaseModeInstance);

        DressupDrag(Item(rig, 0), new Vector3(300F, -200F, 0F), 0);
        rig.setup.wardrobesController.actionObjects[0].GetComponent<Button>().onClick.Invoke();
        EngineHost.RunSeconds(0.5F);
        Assert.Equal("dress", Id(Item(rig, 0)));
        Assert.NotNull(lockScene._lockScenePurchaseModeInstance);
    }

    [Fact]
    public void Job4_GirlChosen_BehindTheCurtain_SecondTapDropped()
    {
        DressupRig rig = Started();
        GirlConfigStatic bea = (GirlConfigStatic)rig.beaButton.GetComponent<DataToolConfigStatic>().toolConfigStatic;
        rig.beaButton.onClick.Invoke();
        Assert.True(rig.main.IsGirlBeingSetup);
        Assert.True(Playing(rig.main.curtainAnimator, "CurtainDoIn"));
        rig.annaButton.onClick.Invoke();
        EngineHost.RunSeconds(0.5F);

        Assert.False(rig.main.IsGirlBeingSetup);
        Assert.True(Playing(rig.main.curtainAnimator, "CurtainDoOut"));
        Assert.True(Hair(rig, HairVariant.Short));
        Assert.True(Playing(rig.puppet.puppetAnimator, "Idle_bea"));
        Assert.Same(bea.skinMaterial, Skin(rig, 3).material);
        Assert.True(rig.annaButton.interactable);
    }

    [Fact]
    public void Job5_PhotoConfirmed_SavedCountedButtonsBackAfterHalfASecond()
    {
        DressupRig rig = Started();
        rig.photoButton.onClick.Invoke();
        Assert.True(rig.confirmation.gameObject.activeSelf);
        Assert.False(rig.scene.help.activeSelf);
        EngineHost.Step();
        Assert.Equal("Take a photo of your look? It will be saved in your gallery.", rig.confirmation.text.text);
        LockControllerScene lockScene = LockAtActions(1);

        rig.confirmation.OkClicked();
        Assert.False(rig.photoButton.interactable);
        EngineHost.RunSeconds(1.2F);
        Assert.Single(Directory.GetFiles(Gallery.Folder, "*.png"));
        Assert.True(rig.scene.help.activeSelf);
        Assert.NotNull(lockScene._lockScenePurchaseModeInstance);
        Assert.False(rig.photoButton.interactable);
        EngineHost.RunSeconds(0.5F);
        Assert.True(rig.photoButton.interactable);
    }

    [Fact]
    public void Job5_CancelShowsHelp_GalleryFailureOpensPhotoError()
    {
        DressupRig rig = Started();
        rig.photoButton.onClick.Invoke();
        EngineHost.Step();
        rig.confirmation.CancelClicked();
        Assert.True(rig.scene.help.activeSelf);
        Assert.False(rig.confirmation.gameObject.activeSelf);

        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        string file = Path.Combine(EngineHost.PersistentDataPath, "not-a-folder");
        File.WriteAllText(file, "");
        Gallery.Folder = Path.Combine(file, "Gallery");
        try
        {
            rig.photoButton.onClick.Invoke();
            EngineHost.Step();
            rig.confirmation.OkClicked();
            EngineHost.RunSeconds(1.2F);
            Assert.True(rig.info.gameObject.activeSelf);
            Assert.Equal("The photo could not be saved in your gallery.", rig.info.text.text);
            Assert.True(rig.photoButton.interactable);
        }
        finally
        {
            Gallery.Folder = null;
        }
    }

    [Fact]
    public void Job6_ZoneClear_OnlyWhenAZoneHeldAGarment()
    {
        DressupRig rig = Started();
        Vector3 at = Camera.main.WorldToScreenPoint(rig.clearTop.transform.position);
        Assert.DoesNotContain("clear_clothes", Capture(delegate { EngineHost.MouseDown(at); EngineHost.MouseUp(at); }));

        rig.main.SetupGarment(Config(rig, 0, 0));
        string log = Capture(delegate { EngineHost.MouseDown(at); EngineHost.MouseUp(at); });
        Assert.Null(Zone(rig, PuppetZone.Top).sprite);
        Assert.Null(Zone(rig, PuppetZone.Top).material);
        Assert.Contains("[AudioSource] play Audio/clear_clothes", log);
    }

    [Fact]
    public void Job7_DefaultWardrobe_ClearsThenDressesInOrder()
    {
        DressupRig rig = Started();
        rig.main.SetupGarment(Config(rig, 1, 1));
        rig.config.defaultWardrobe = DressupWardrobe("mix", Config(rig, 0, 1), Config(rig, 1, 0));
        rig.main.SetupDefaultWardrobe();
        Assert.True(Playing(rig.main.curtainAnimator, "CurtainDoIn"));
        Assert.False(rig.annaButton.interactable);
        EngineHost.RunSeconds(0.5F);

        Assert.Null(Zone(rig, PuppetZone.Hair).sprite);
        Assert.Same(Config(rig, 1, 0).sprite, Zone(rig, PuppetZone.Top).sprite);
        Assert.Same(Config(rig, 0, 1).sprite, Zone(rig, PuppetZone.Bottom).sprite);
        Assert.False(Zone(rig, PuppetZone.Bottom).enabled);
        Assert.True(Skin(rig, 3).enabled);
        Assert.True(Playing(rig.main.curtainAnimator, "CurtainDoOut"));
        Assert.True(rig.annaButton.interactable);
    }

    [Fact]
    public void Job8_CopyPuppetZones()
    {
        DressupRig rig = Started();
        rig.main.SetupGarment(Config(rig, 0, 1));
        rig.main.SetupGarment(Config(rig, 1, 0));
        PuppetSetup copy = DressupPuppet(new GameObject("PhotoPuppet"));
        copy.CopyPuppetZones(rig.puppet);
        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer from = rig.puppet.puppetZoneList[i].zoneRenderer;
            SpriteRenderer to = copy.puppetZoneList[i].zoneRenderer;
            Assert.Same(from.sprite, to.sprite);
            Assert.Same(from.material, to.material);
            Assert.Equal(from.enabled, to.enabled);
        }
        Assert.False(copy.puppetZoneList[(int)PuppetZone.Bottom].zoneRenderer.enabled);
    }

    [Fact]
    public void PuppetRules_UnconfiguredZone_ActivateAllSkins_MissingHairVariant()
    {
        DressupRig rig = Started();
        rig.main.SetupGarment(Config(rig, 0, 0));
        GarmentConfigStatic shoes = DressupGarment("shoes", PuppetZone.Shoes);
        shoes.zoneOverrideList.Add(Config(rig, 1, 0).zoneOverrideList[0]);
        rig.puppet.SetupGarment(shoes);
        Assert.Same(Config(rig, 0, 0).sprite, Zone(rig, PuppetZone.Top).sprite);

        GarmentConfigStatic bodysuit = DressupGarment("bodysuit", PuppetZone.Top);
        GarmentConfigStatic tee = DressupGarment("tee", PuppetZone.Top);
        tee.activateAllSkins = true;
        tee.skinActivationList.Add(PuppetSkinZone.NONE);
        for (int i = 0; i < 4; i++)
        {
            bodysuit.skinDeactivationList.Add((PuppetSkinZone)i);
        }
        rig.puppet.SetupGarment(bodysuit);
        Assert.False(Skin(rig, 2).enabled);
        rig.puppet.SetupGarment(tee);
        Assert.Same(tee.sprite, Zone(rig, PuppetZone.Top).sprite);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(Skin(rig, i).enabled);
            Assert.Same(rig.config.defaultGirl.skinMaterial, Skin(rig, i).material);
        }

        // No hair object for the variant: skin material applies, the rest of the girl does not.
        GirlConfigStatic bald = DressupGirl("bald", HairVariant.NONE);
        rig.setup.SetupGirl(bald);
        Assert.Same(bald.skinMaterial, Skin(rig, 0).material);
        Assert.True(Hair(rig, HairVariant.Long));
        Assert.True(Playing(rig.puppet.puppetAnimator, "Idle_anna"));
    }

    [Theory]
    [InlineData("MakeUp", -1, 4, 0)]
    [InlineData("Nowhere", 1, 5, 1)]
    [InlineData("DressUp", 2, 5, 0)]
    public void Start_ThresholdFromGameConfigElseFive_WardrobeIndexOutOfRangeIsFirst(string sceneName, int index, int threshold, int wardrobe)
    {
        DressupRig rig = DressupScene();
        rig.scene.sceneName = sceneName;
        rig.config.defaultScrollWardrobeIndex = index;
        rig.root.SetActive(true);
        EngineHost.Step();
        Assert.Equal(threshold, rig.scene.garmentsForScenePoints);
        Assert.Same(rig.setup.wardrobesController.actionObjects[wardrobe], rig.setup.wardrobesController.currentSelectedAO);
        Assert.Equal(rig.config.wardrobesConfig[wardrobe].garmentList[0].id, Id(Item(rig, 0)));
    }

    [Fact]
    public void GarmentZone_AllowsGarmentsOnly_IgnoresAWardrobe()
    {
        DressupRig rig = Started();
        ActionObjectCollision item = Item(rig, 0);
        Assert.True(rig.zone.IsAllowedActionObject(item));
        Assert.False(rig.zone.IsAllowedActionObject(rig.setup.wardrobesController.actionObjects[0]));
        Assert.False(rig.zone.IsAllowedActionObject(null));

        item.type = ActionObjectType.WARDROBE;
        DressupDrag(item, rig.zone.transform.position, 2);
        Assert.Null(Zone(rig, PuppetZone.Top).sprite);

        // A garment item carrying a wardrobe's data is ignored by the zone itself.
        item.GetComponent<DataToolConfigStatic>().toolConfigStatic = rig.config.wardrobesConfig[1];
        rig.zone.DoActionWithActionObject(item);
        Assert.Null(Zone(rig, PuppetZone.Top).sprite);
        Assert.False(rig.zone.GetComponent<ParticleSystem>().isPlaying);
    }
}
