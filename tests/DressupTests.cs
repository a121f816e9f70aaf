using System;
using System.IO;
using System.Text.RegularExpressions;
using AnalyticsService;
using com.CYNORIX.PopUpsManager;
using GalleryService;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DressupTests : TestKit
{
    DressupScene _scene;
    DressupSetup _setup;
    DressupMainActionZone _main;
    PuppetSetup _puppet;

    public DressupTests()
    {
        _scene = DressupRig();
        _setup = _scene.dressupSetup;
        _main = _setup.dressupMainActionZone;
        _puppet = _main.puppetSetup;
    }

    /// <summary>
    /// One step after activation lets the scene's start-up run before any check.
    /// </summary>
    void Start()
    {
        _scene.gameObject.SetActive(true);
        EngineHost.Step();
    }

    // A DressUp lock firing at an action count: it shows the scene's action events.
    static LockControllerScene LockAt(int actions)
    {
        SetLocks(LockEntry("DressUp", LockModeEnum.PURCHASE_LOCK, LockTriggerModeEnum.EVENT_TRIGGER, 1, "ActionCount", actions.ToString()));
        return StartLockScene("DressUp", PurchaseDefs.SCENE_DRESSUP);
    }

    /// <summary>
    /// These lists are indexed by enum value, so their order must follow PuppetZone and
    /// HairVariant.
    /// </summary>
    SpriteRenderer Zone(PuppetZone zone) { return _puppet.puppetZoneList[(int)zone].zoneRenderer; }
    SpriteRenderer Skin(int i) { return _puppet.puppetSkinZoneList[i].zoneRenderer; }
    bool Hair(HairVariant v) { return _puppet.hairZoneList[(int)v].gameObject.activeSelf; }
    GarmentConfigStatic Garment(int wardrobe, int i) { return _setup.dressupConfig.wardrobesConfig[wardrobe].garmentList[i]; }
    ActionObjectCollision Item(int i) { return (ActionObjectCollision)_setup.garmentsController.actionObjects[i]; }
    Button Wardrobe(int i) { return _setup.wardrobesController.actionObjects[i].GetComponent<Button>(); }
    PopupConfirmationLayer Confirmation() { return (PopupConfirmationLayer)_main.popupSource.GetPopupLayer(PopupDefs.POPUP_CONFIRMATION); }
    static GarmentActionZone GarmentZone() { return UnityEngine.Object.FindObjectOfType<GarmentActionZone>(); }
    static string Id(Component item) { return item.GetComponent<DataToolConfigStatic>().id; }
    static bool Playing(Animator animator, string state) { return animator.GetCurrentAnimatorStateInfo(0).IsName(state); }

    [Fact]
    public void SceneStart_BuildsScrolls_SelectsDefaultWardrobe_DressesDefaultGirl()
    {
        Start();
        Assert.Equal("party", Id(Wardrobe(1)));
        Assert.Same(_setup.wardrobesController.actionObjects[0], _setup.wardrobesController.currentSelectedAO);
        Assert.Equal(new[] { "top", "bottom" }, new[] { Id(Item(0)), Id(Item(1)) });
        Assert.Equal(new Vector2(-230F, 0F), ((RectTransform)Item(1).transform).anchoredPosition);
        Assert.True(Hair(HairVariant.Long));
        Assert.True(Playing(_puppet.puppetAnimator, "Idle_anna"));
        Assert.Same(_setup.dressupConfig.defaultGirl.skinMaterial, Skin(0).material);
    }

    [Theory]
    [InlineData("MakeUp", -1, 4, 0)]
    [InlineData("Nowhere", 1, 5, 1)]
    public void Start_ThresholdFromGameConfigElseFive_WardrobeIndexOutOfRangeIsFirst(string sceneName, int index, int threshold, int wardrobe)
    {
        _scene.sceneName = sceneName;
        _setup.dressupConfig.defaultScrollWardrobeIndex = index;
        Start();
        Assert.Equal(threshold, _scene.garmentsForScenePoints);
        Assert.Same(_setup.wardrobesController.actionObjects[wardrobe], _setup.wardrobesController.currentSelectedAO);
        Assert.Equal(Garment(wardrobe, 0).id, Id(Item(0)));
    }

    [Fact]
    public void GarmentDraggedOntoGirl_IsWorn_Reported_AndGlidesHome()
    {
        Start();
        // Threshold 1: wearing the first garment is enough to fire the lock.
        LockControllerScene lockScene = LockAt(1);
        Vector3 home = Item(0).transform.position;
        string log = Output(delegate { DressupDrag(Item(0), GarmentZone().transform.position, 2); });
        Assert.Same(Garment(0, 0).sprite, Zone(PuppetZone.Top).sprite);
        Assert.Contains("[AudioSource] play Audio/drop", log);
        Assert.Contains("[AudioSource] play Audio/voice_dressup_generic", log);
        Assert.True(GarmentZone().GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Locked(lockScene));

        // Released away from the girl, the item goes back: still moving one step later, home
        // within a second.
        EngineHost.MouseUp(Camera.main.WorldToScreenPoint(home));
        EngineHost.Step();
        Assert.False(_setup.garmentsController.IsIdle());
        EngineHost.RunSeconds(1F);
        Assert.True(_setup.garmentsController.IsIdle());
        Assert.Equal(home, Item(0).transform.position);

        // With releaseRequired the zone acts only on release inside it.
        GarmentZone().releaseRequired = true;
        DressupDrag(Item(1), GarmentZone().transform.position, 2);
        Assert.Null(Zone(PuppetZone.Bottom).sprite);
        EngineHost.MouseUp(Camera.main.WorldToScreenPoint(GarmentZone().transform.position));
        Assert.Same(Garment(0, 1).sprite, Zone(PuppetZone.Bottom).sprite);
    }

    [Fact]
    public void Counters_UniqueOnce_PointsOnce_ObjectiveRestartsFromTotal()
    {
        Start();
        _scene.garmentsForScenePoints = 2;
        // The same garment twice counts once. The second distinct garment reaches the threshold of
        // 2 and gives 50 pending points; wearing it again adds none.
        _main.SetupGarment(Garment(0, 0));
        _main.SetupGarment(Garment(0, 0));
        Assert.Single(Analytics.Events);
        Assert.Equal(0, new UserDataController().GetUserPendingPoints());
        _main.SetupGarment(Garment(0, 1));
        _main.SetupGarment(Garment(0, 1));
        Assert.Equal(2, Analytics.Events.Count);
        Assert.Equal(50, new UserDataController().GetUserPendingPoints());

        // Threshold 5 from the mark at total 4: 16 tracks and becomes the mark (not 9), so 20 does not, 21 does.
        _scene.garmentsForScenePoints = 5;
        _scene.CheckObjectives(16, 2);
        _scene.CheckObjectives(20, 2);
        Assert.Equal(3, Analytics.Events.Count);
        _scene.CheckObjectives(21, 2);
        Assert.Equal(4, Analytics.Events.Count);
    }

    [Fact]
    public void WardrobeChosen_SwapsGarments_ABusyTapOnlyCounts()
    {
        Start();
        LockControllerScene lockScene = LockAt(2);
        Wardrobe(1).onClick.Invoke();
        // The photo button stays off while the scroll swaps garments.
        Assert.False(_scene.buttons[2].interactable);
        Assert.True(Playing(_setup.garmentsScrollAnimator, "GarmentScrollDoOut"));
        EngineHost.RunSeconds(0.5F);
        Assert.Equal(new[] { "dress", "hat" }, new[] { Id(Item(0)), Id(Item(1)) });
        Assert.True(Playing(_setup.garmentsScrollAnimator, "GarmentScrollDoIn"));
        Assert.True(_scene.buttons[2].interactable);
        Assert.False(Locked(lockScene));

        // After this drag, a tap on the first wardrobe leaves the garments as they are yet still
        // counts, so the lock at 2 fires.
        DressupDrag(Item(0), new Vector3(300F, -200F, 0F), 0);
        Wardrobe(0).onClick.Invoke();
        EngineHost.RunSeconds(0.5F);
        Assert.Equal("dress", Id(Item(0)));
        Assert.True(Locked(lockScene));
    }

    [Fact]
    public void GirlChosen_BehindTheCurtain_SecondTapDropped()
    {
        Start();
        // Button 1 starts the curtain. The tap on button 0 during it is dropped, so the girl ends
        // as bea.
        _scene.buttons[1].onClick.Invoke();
        Assert.True(Playing(_main.curtainAnimator, "CurtainDoIn"));
        _scene.buttons[0].onClick.Invoke();
        EngineHost.RunSeconds(0.5F);
        Assert.False(_main.IsGirlBeingSetup);
        Assert.True(Playing(_main.curtainAnimator, "CurtainDoOut"));
        Assert.True(Hair(HairVariant.Short) && !Hair(HairVariant.Long));
        Assert.True(Playing(_puppet.puppetAnimator, "Idle_bea"));
        Assert.Equal("skin_bea", Skin(3).material.name);
        Assert.True(_scene.buttons[0].interactable);
    }

    [Fact]
    public void Photo_CancelShowsHelp_OkSavesAndCounts_GalleryFailureOpensPhotoError()
    {
        Start();
        // The help hides as soon as a photo is asked for; the confirmation text is there after one
        // step.
        _scene.buttons[2].onClick.Invoke();
        Assert.False(_scene.help.activeSelf);
        EngineHost.Step();
        Assert.Equal("Take a photo of your look? It will be saved in your gallery.", Confirmation().text.text);
        Confirmation().CancelClicked();
        Assert.True(_scene.help.activeSelf);
        Assert.False(Confirmation().gameObject.activeSelf);

        // Saved, failed, saved: one info popup per failure and one action per saved photo (+1 garment locks at 3).
        LockControllerScene lockScene = LockAt(3);
        // One step opens the confirmation; 1.2 s lets the save finish.
        Action photo = delegate { _scene.buttons[2].onClick.Invoke(); EngineHost.Step(); Confirmation().OkClicked(); EngineHost.RunSeconds(1.2F); };
        photo();
        Assert.Single(Directory.GetFiles(Gallery.Folder, "*.png"));
        Assert.True(_scene.help.activeSelf);
        // The photo button stays off for a while after a photo and is back within another 0.5 s.
        Assert.False(_scene.buttons[2].interactable);
        EngineHost.RunSeconds(0.5F);
        Assert.True(_scene.buttons[2].interactable);

        Gallery.Folder = "\0"; // an invalid path: the gallery cannot save
        Assert.Single(Regex.Matches(Output(photo), "Open POPUP_INFO"));
        PopUpInfoLayer info = (PopUpInfoLayer)_main.popupSource.GetPopupLayer(PopupDefs.POPUP_INFO);
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("The photo could not be saved in your gallery.", info.text.text);

        info.Close();
        // With the folder cleared, the next photo saves again, so no info popup opens.
        Gallery.Folder = null;
        Assert.DoesNotContain("Open POPUP_INFO", Output(photo));
        Assert.False(Locked(lockScene));
        _main.SetupGarment(Garment(0, 0));
        EngineHost.Step();
        Assert.True(Locked(lockScene));
    }

    [Fact]
    public void ZoneClear_OnlyWhenAZoneHeldAGarment()
    {
        Start();
        Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(200F, 100F, 0F));
        Action click = delegate { EngineHost.MouseDown(at); EngineHost.MouseUp(at); };
        // With no garment worn, a click on the girl plays no clear sound.
        Assert.DoesNotContain("clear_clothes", Output(click));
        _main.SetupGarment(Garment(0, 0));
        Assert.Contains("[AudioSource] play Audio/clear_clothes", Output(click));
        Assert.Null(Zone(PuppetZone.Top).sprite);
    }

    [Fact]
    public void DefaultWardrobe_ClearsThenDressesInOrder()
    {
        Start();
        // The hair zone ends empty, so the default wardrobe clears what was worn before it dresses
        // the girl.
        _main.SetupGarment(Garment(1, 1));
        _setup.dressupConfig.defaultWardrobe = DressupWardrobe("mix", Garment(0, 1), Garment(1, 0));
        _main.SetupDefaultWardrobe();
        Assert.True(Playing(_main.curtainAnimator, "CurtainDoIn"));
        Assert.False(_scene.buttons[0].interactable);
        EngineHost.RunSeconds(0.5F);
        Assert.Null(Zone(PuppetZone.Hair).sprite);
        Assert.Same(Garment(1, 0).sprite, Zone(PuppetZone.Top).sprite);
        Assert.Same(Garment(0, 1).sprite, Zone(PuppetZone.Bottom).sprite);
        Assert.False(Zone(PuppetZone.Bottom).enabled);
        Assert.True(Skin(3).enabled);
        Assert.True(_scene.buttons[0].interactable);
    }

    [Fact]
    public void CopyPuppetZones()
    {
        Start();
        _main.SetupGarment(Garment(0, 1));
        _main.SetupGarment(Garment(1, 0));
        PuppetSetup copy = DressupPuppet(new GameObject("Copy"));
        copy.CopyPuppetZones(_puppet);
        // Sprite, material and enabled state are copied per zone; the bottom comes over disabled,
        // as in the source.
        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer to = copy.puppetZoneList[i].zoneRenderer;
            Assert.Same(_puppet.puppetZoneList[i].zoneRenderer.sprite, to.sprite);
            Assert.Same(_puppet.puppetZoneList[i].zoneRenderer.material, to.material);
            Assert.Equal(i != (int)PuppetZone.Bottom, to.enabled);
        }
    }

    [Fact]
    public void PuppetRules_UnconfiguredZone_ActivateAllSkins_MissingHairVariant()
    {
        Start();
        _main.SetupGarment(Garment(0, 0));
        GarmentConfigStatic shoes = DressupGarment("shoes", PuppetZone.Shoes);
        // Shoes is a zone this puppet is not set up for. Even with an override borrowed from
        // Garment(1, 0), the worn top must stay as it was.
        shoes.zoneOverrideList.Add(Garment(1, 0).zoneOverrideList[0]);
        _puppet.SetupGarment(shoes);
        Assert.Same(Garment(0, 0).sprite, Zone(PuppetZone.Top).sprite);

        GarmentConfigStatic bodysuit = DressupGarment("bodysuit", PuppetZone.Top);
        bodysuit.skinDeactivationList.Add(PuppetSkinZone.SkinLegs);
        GarmentConfigStatic tee = DressupGarment("tee", PuppetZone.Top);
        tee.activateAllSkins = true;
        // activateAllSkins turns the legs skin back on after bodysuit turned it off; the NONE
        // entry must do no harm.
        tee.skinActivationList.Add(PuppetSkinZone.NONE);
        _puppet.SetupGarment(bodysuit);
        Assert.False(Skin(3).enabled);
        _puppet.SetupGarment(tee);
        Assert.Same(tee.sprite, Zone(PuppetZone.Top).sprite);
        Assert.True(Skin(3).enabled);
        // The skin that comes back keeps the current girl's material.
        Assert.Equal("skin_anna", Skin(3).material.name);

        // No hair object for the variant: the skin material applies, the rest of the girl does not.
        _setup.SetupGirl(DressupGirl("bald", HairVariant.NONE));
        Assert.Equal("skin_bald", Skin(0).material.name);
        Assert.True(Hair(HairVariant.Long));
        Assert.True(Playing(_puppet.puppetAnimator, "Idle_anna"));
    }

    [Fact]
    public void GarmentZone_AllowsGarmentsOnly_IgnoresAWardrobe()
    {
        Start();
        // A null action object is refused.
        Assert.False(GarmentZone().IsAllowedActionObject(null));
        // Retyped as a wardrobe, the item is refused by type, so dropping it dresses nothing.
        Item(0).type = ActionObjectType.WARDROBE;
        DressupDrag(Item(0), GarmentZone().transform.position, 2);
        Assert.Null(Zone(PuppetZone.Top).sprite);

        // A garment-typed item carrying a wardrobe's data is ignored by the zone itself.
        Item(1).GetComponent<DataToolConfigStatic>().toolConfigStatic = _setup.dressupConfig.wardrobesConfig[1];
        // Calling the zone directly skips the type check, yet the wardrobe data is still ignored:
        // no sprite, no particles.
        GarmentZone().DoActionWithActionObject(Item(1));
        Assert.Null(Zone(PuppetZone.Top).sprite);
        Assert.False(GarmentZone().GetComponent<ParticleSystem>().isPlaying);
    }
}
