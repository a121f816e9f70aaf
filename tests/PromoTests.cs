/*
 * Exercises promo buttons, debug-driven content source selection, remote texture loading,
 * persisted video session counts, touch panning, scroll layout, action-object selection and
 * dragging, and material auto-fill. Each test builds its objects with the TestKit helpers,
 * advances the engine with EngineHost.Step, Run or RunSeconds, and asserts either component state
 * or text captured by Output. The promo tests first call LoadHomeCollection, which points the
 * content source at a local folder before anything loads. Keys, Sources and Defaults must keep one
 * order, because they are compared as space-joined strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance for every [Fact], so the TestKit constructor resets the scene, store
/// and log before each test here.
/// </summary>
public class PromoTests : TestKit
{
    // JsonSource's debug keys in the order of Sources(), also the names of the AppDefinitions fields.
    static readonly string[] Keys = { "SERVER_ROOT_URL", "HOME_COLLECTION_SERVER_URL", "PAYMENTS_JSON_NAME", "GAME_CONFIG_JSON_NAME",
        "ADS_CONFIG_JSON_NAME", "HOME_COLLECTION_JSON_NAME" };

    /// <summary>
    /// The assertions below rely on this image being 8 by 4 pixels.
    /// </summary>
    static string Png { get { return ContentServerUrl + "/promo/popup.png"; } }

    static string Sources()
    {
        // Joining all six getters lets one Assert.Equal check them together; the order must match
        // Keys, or Defaults and the expected "p0 ... p5" string no longer line up.
        return string.Join(" ", JsonSource.GetServerRootUrl(), JsonSource.GetHomeCollectionServerUrl(), JsonSource.GetPaymentsConfigFileName(),
            JsonSource.GetGameConfigFileName(), JsonSource.GetAdsConfigFileName(), JsonSource.GetHomeCollectionFileName());
    }

    static string Defaults()
    {
        // GetField with default binding finds public fields only; a key with no such field returns
        // null here and the GetValue call throws.
        return string.Join(" ", Array.ConvertAll(Keys, delegate(string k) { return typeof(AppDefinitions).GetField(k).GetValue(null); }));
    }

    // A new process: PlayerPrefs reload from their file and the static counts are forgotten.
    static void NewProcess()
    {
        EngineHost.Reset();
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        // Clearing the loaded flag and the cached dictionary forces the next read to come from
        // PlayerPrefs again; the private field names must match exactly, or GetField returns null
        // and SetValue throws.
        typeof(VideoSessionDataController).GetField("_loaded", flags).SetValue(null, false);
        typeof(VideoSessionDataController).GetField("videoSessionData", flags).SetValue(null, new Dictionary<string, int>());
    }

    static void Finger(TouchPhase phase, float x)
    {
        // Touch is a struct, so it is filled in locally and handed over whole.
        Touch touch = new Touch();
        touch.phase = phase;
        touch.position = new Vector2(x, 0F);
        // One touch per frame with only x varying; Step runs exactly one frame, so the component
        // sees each phase once.
        EngineHost.SetTouches(touch);
        EngineHost.Step();
    }

    static string Layout(RectTransform a, RectTransform b)
    {
        // Produces "WxH ax,ay bx,by" with only a's size, e.g. "100x100 -440,0 -280,0" for a 100 by
        // 100 a at -440 and b at -280.
        return a.sizeDelta.x + "x" + a.sizeDelta.y + " " + a.anchoredPosition.x + "," + a.anchoredPosition.y + " " + b.anchoredPosition.x + "," + b.anchoredPosition.y;
    }

    class Probe : ActionObject
    {
        /// <summary>
        /// Records Select, Deselect and Reset as S, D and R in call order, so "SR" means selected,
        /// then reset.
        /// </summary>
        public string calls = "";
        public override void Select() { calls += "S"; }
        public override void Deselect() { calls += "D"; }
        public override void Reset() { calls += "R"; }
    }

    [Fact]
    public void PopupPromoButtonDownloadsOnRefreshElseReusesTheCache()
    {
        HomeCollectionManager home = LoadHomeCollection();
        PopupPromoButton button = Make<PopupPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };
        // A file that does not exist must leave OnImageLoaded silent and the home collection still
        // asking for a refresh.
        button.LoadButtonImage(ContentServerUrl + "/promo/missing.png");
        EngineHost.Run(2);
        Assert.True(loaded == 0 && home.ShouldRefreshIngamePromoTextures());
        // Once the image arrives the event fires once, the sprite comes from the 8x4 image (height
        // 4) and the refresh flag clears.
        button.LoadButtonImage(Png);
        EngineHost.Run(2);
        Assert.True(loaded == 1 && button.imageDowloaded && button.buttonImage.sprite.rect.height == 4F);
        Assert.False(home.ShouldRefreshIngamePromoTextures());
        // With the cache filled, the load finishes without any frame being run and the sprite uses
        // the home collection's texture, so the unreachable URL is never needed.
        button.LoadButtonImage("file:///nowhere.png");
        Assert.True(loaded == 2 && button.buttonImage.sprite.texture == home.GetIngamePopupTexture());
        button.url = "https://promo.example/app";
        // ButtonPushed with a url set prints the OpenURL line for that url.
        Assert.Contains("[Application] OpenURL https://promo.example/app", Output(button.ButtonPushed));
    }

    [Fact]
    public void SpecialPromoButtonTracksAndOpensItsUrlWhenTheAppIsMissingOrTheCallbackSaysFalse()
    {
        LoadHomeCollection(); // in the scene, frames run, Instance unread: only Start loads the config before the tap
        SpecialPromoButton button = Make<SpecialPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        button.scheme = "com.example.promoapp";
        button.url = "https://promo.example/app";
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };
        // The texture overload applies synchronously: the event fires before any frame runs and
        // the sprite spans the full 8 pixel width.
        button.LoadButtonImage(new Texture2D(8, 4));
        Assert.True(loaded == 1 && button.buttonImage.sprite.rect.width == 8F);
        // One push both logs the analytics click and opens the web url.
        string log = Output(button.ButtonPushed);
        Assert.Contains("[Analytics] navigation_special_popup action=CLICK appId=1001", log);
        Assert.Contains("OpenURL https://promo.example/app", log);
        // The callback takes its answer as text: "False" falls back to opening the url, "True"
        // opens nothing.
        Assert.Contains("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("False"); }));
        Assert.DoesNotContain("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("True"); }));
        // A bad iOS callback answer throws and opens nothing.
        Assert.DoesNotContain("OpenURL", Output(delegate { Assert.Throws<FormatException>(delegate { button.OpenAppWithUrlSchemeCallback("yes"); }); }));
    }

    [Fact]
    public void JsonSourceReadsDebugParamsOnlyWhileDebugIsActiveAndSetNotEmpty()
    {
        // Debug must be active for params to count; with none set yet, all six getters still
        // return the AppDefinitions defaults.
        DebugManager.Instance.activeDebug = true;
        Assert.Equal(Defaults(), Sources());
        for (int i = 0; i < Keys.Length; i++)
        {
            // The Keys strings double as debug param names, so getter i returns "p" + i.
            DebugManager.Instance.SetDebugParam(Keys[i], "p" + i);
        }
        Assert.Equal("p0 p1 p2 p3 p4 p5", Sources());
        // An empty value counts as unset, so the server root goes back to its default.
        DebugManager.Instance.SetDebugParam(JsonSource.CUSTOM_SERVER_ROOT_URL, "");
        Assert.Equal(AppDefinitions.SERVER_ROOT_URL, JsonSource.GetServerRootUrl());
        // Turning debug off hides every param even though they are still set.
        DebugManager.Instance.activeDebug = false;
        Assert.Equal(Defaults(), Sources());
    }

    [Fact]
    public void RemoteTexturesHaveTheImageSizeOrTheErrorFlagAndStopCancels()
    {
        RemoteTextureManager remote = SingletonGameObject<RemoteTextureManager>.Instance;
        GameObject go = new GameObject("Button");
        List<string> got = new List<string>();
        // Three requests are queued before any frame runs; the callbacks record the error flag and
        // size, whether the texture is null, and the height plus whether the same GameObject comes
        // back.
        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { got.Add(error + " " + t.width + "x" + t.height); });
        remote.GetTexture(Png + ".missing", delegate(Texture2D t, bool error) { got.Add(error + " " + (t == null)); });
        remote.GetTextureForButton(Png, delegate(Texture2D t, bool error, GameObject b) { got.Add(error + " " + t.height + (b == go)); }, go);
        EngineHost.Run(2);
        // Results arrive in request order: the image is 8x4, the missing file reports an error
        // with a null texture, and the button variant returns height 4 and its own GameObject.
        Assert.Equal(new string[] { "False 8x4", "True True", "False 4True" }, got);
        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { got.Add("late"); });
        // Stop before any frame runs drops the pending request, so "late" is never added and the
        // count stays 3.
        remote.Stop();
        EngineHost.Run(2);
        Assert.Equal(3, got.Count);
    }

    [Fact]
    public void VideoSessionCountsPerIdSurviveANewProcess()
    {
        // Starting with a fresh process clears counts another test may have left in memory.
        NewProcess();
        VideoSessionDataController.SetUserVideoSessionCount("DressUp", 2);
        // Add builds on the stored value: 2 set, plus 3, gives 5.
        VideoSessionDataController.AddUserVideoSessionCount("DressUp", 3);
        VideoSessionDataController.AddUserVideoSessionCount("MakeUp", 1);
        // An id never written reads as 0.
        Assert.Equal(0, VideoSessionDataController.GetUserVideoSessionCount("Concert"));
        // Reloading here proves the counts reached PlayerPrefs, not only the static dictionary.
        NewProcess();
        Assert.Equal(5, VideoSessionDataController.GetUserVideoSessionCount("DressUp"));
        Assert.Equal(1, VideoSessionDataController.GetUserVideoSessionCount("MakeUp"));
        NewProcess(); // the next test starts with no counts in memory
    }

    [Fact]
    public void OneFingerDragPansTheCameraAgainstItThenItGlidesAndSlows_WithinItsBounds()
    {
        EngineHost.SetScreen(640, 1136);
        TouchCameraControl pan = Make<TouchCameraControl>("Camera");
        pan.gameObject.AddComponent<Camera>();
        // Pan bounds are -1000 and 1000 on x; y and z stay 0.
        pan.movementMin = new GameObject("Min").transform;
        pan.movementMin.position = new Vector3(-1000F, 0F, 0F);
        pan.movementMax = new GameObject("Max").transform;
        pan.movementMax.position = new Vector3(1000F, 0F, 0F);
        pan.gameObject.SetActive(true);
        // One frame lets the component start before the first touch arrives.
        EngineHost.Step();
        Transform cam = pan.transform;
        // The finger moves 30 pixels left over two frames and the camera moves 30 units right, the
        // opposite way, from x 0.
        Finger(TouchPhase.Began, 300F);
        Finger(TouchPhase.Moved, 280F);
        Finger(TouchPhase.Moved, 270F);
        // Compared to three decimal places to absorb float error.
        Assert.Equal(30F, cam.position.x, 3);
        Finger(TouchPhase.Ended, 270F);
        // With no touches left, the camera coasts on its own.
        EngineHost.SetTouches();
        float x0 = cam.position.x;
        EngineHost.Step();
        float x1 = cam.position.x;
        EngineHost.Step();
        // After release the camera keeps moving right past 30, each frame covers less than the one
        // before, and it still advances.
        Assert.True(x0 > 30F && x1 - x0 > cam.position.x - x1 && cam.position.x > x1);
        // Four seconds of frames are enough for the glide to stop.
        EngineHost.RunSeconds(4F);
        Assert.False(pan.IsMoving);

        Finger(TouchPhase.Began, 300F);
        // A 1700 pixel drag to the right would push the camera far past -1000, so it clamps at
        // movementMin.
        Finger(TouchPhase.Moved, 2000F);
        Assert.Equal(-1000F, cam.position.x);
        // Dragging 3000 pixels back to the left clamps it at movementMax.
        Finger(TouchPhase.Moved, -1000F);
        Assert.Equal(1000F, cam.position.x);
    }

    [Fact]
    public void ScrollPlacesElementsAlongItsAxisWithAndWithoutSpriteAspect()
    {
        InfiniteScrollResizeBasedOnSprite scroll = Make<InfiniteScrollResizeBasedOnSprite>();
        // The content is 1000 wide and high, so its edges sit at -500 and 500.
        scroll.content = new GameObject("Content").AddComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(1000F, 1000F);
        RectTransform a = Make<Image>("A", scroll.content.gameObject).gameObject.AddComponent<RectTransform>();
        RectTransform b = Make<Image>("B", scroll.content.gameObject).gameObject.AddComponent<RectTransform>();
        a.gameObject.SetActive(true);
        b.gameObject.SetActive(true);
        a.sizeDelta = new Vector2(100F, 100F);
        b.sizeDelta = new Vector2(200F, 100F);
        scroll.padding = 10F;
        scroll.RefreshList();
        // Horizontal by default: a's center is -500 + 10 + 50 = -440, and b's is -440 + 50 + 10 +
        // 100 = -280, using half of its 200 width.
        Assert.Equal("100x100 -440,0 -280,0", Layout(a, b));
        scroll.horizontal = false;
        scroll.RefreshList();
        // Vertical uses the same start: a at -500 + 10 + 50 = -440 and b at -440 + 50 + 10 + 50 =
        // -330, b now counting its 100 height.
        Assert.Equal("100x100 0,-440 0,-330", Layout(a, b));
        // a gets a 2:1 sprite; b has none and keeps a's first aspect.
        a.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 4), new Rect(0F, 0F, 8F, 4F), Vector2.zero);
        b.sizeDelta = new Vector2(100F, 100F);
        scroll.rescaleRectBasedOnSprite = true;
        scroll.RefreshList();
        // With the 2:1 sprite, a keeps width 100 and takes height 50, so its center is -500 + 10 +
        // 25 = -465; b keeps height 100 and sits at -465 + 25 + 10 + 50 = -380.
        Assert.Equal("100x50 0,-465 0,-380", Layout(a, b));
        a.sizeDelta = new Vector2(100F, 100F);
        scroll.horizontal = true;
        scroll.RefreshList();
        // Horizontally a keeps height 100 and widens to 200: center -500 + 10 + 100 = -390, and b
        // at -390 + 100 + 10 + 50 = -230.
        Assert.Equal("200x100 -390,0 -230,0", Layout(a, b));
    }

    [Fact]
    public void ActionObjectManagerSelectsOneFindsByIdAndResetsTheCurrent()
    {
        ActionObjectManager manager = Make<ActionObjectManager>();
        Probe a = Make<Probe>();
        Probe b = Make<Probe>();
        // Only b carries a DataBase id, which FindActioObject matches on.
        b.gameObject.AddComponent<DataBase>().id = "hat";
        manager.actionObjects.AddRange(new ActionObject[] { a, b });
        // Selecting b deselects the other listed object, so a records D and b records S.
        manager.Select(b);
        // Selecting an object outside actionObjects changes nothing: no further calls on a or b,
        // and b stays current.
        manager.Select(Make<Probe>());
        Assert.True(a.calls == "D" && b.calls == "S" && manager.currentSelectedAO == b);
        Assert.True(manager.FindActioObject("hat") == b && manager.FindActioObject("cap") == null);
        // Reset reaches only the current selection, appending R to b; a is left as it was.
        manager.Reset();
        Assert.True(a.calls == "D" && b.calls == "SR");
    }

    [Fact]
    public void DragInstantiateSpawnsAFollowingCopy_DragControllerPicksItsFollowerUpAndSendsItHome()
    {
        MainCamera();
        GameObject prefab = EngineHost.CreateAsset("Sticker");
        // High damping lets the spawned copy catch up with the pointer within one frame.
        prefab.AddComponent<ActionObjectDragFollow>().damping = 99F;
        ActionObjectDragInstantiate source = Make<ActionObjectDragInstantiate>();
        source.prefab = prefab;
        source.transform.position = new Vector3(3F, 1F, 0F);
        source.gameObject.SetActive(true);
        // At 0.01 units per pixel with screen (500, 500) at the origin, this is world (2, 0).
        EngineHost.MouseMove(new Vector3(700F, 500F, 0F));
        PointerEventData data = new PointerEventData(null);
        source.OnInitializePotentialDrag(data);
        source.OnBeginDrag(data);
        // Begin drag spawns the prefab copy into the scene, starting at the source's (3, 1, 0).
        ActionObjectDragFollow copy = UnityEngine.Object.FindObjectOfType<ActionObjectDragFollow>();
        Assert.True(copy.dragging && copy.follow && copy.InitPosition == source.transform.position);
        EngineHost.Step();
        EngineHost.MouseMove(new Vector3(800F, 500F, 0F));
        EngineHost.Step();
        // The copy keeps its grab offset: the pointer moved 100 pixels, one world unit, so the
        // copy goes from x 3 to 4 with y unchanged.
        Assert.True(copy.transform.position == new Vector3(4F, 1F, 0F));
        source.OnEndDrag(data);
        // Ending the drag on the source stops the copy dragging and starts its return.
        Assert.True(!copy.dragging && copy.comeback);

        ActionObjectDragFollow follower = Make<ActionObjectDragFollow>();
        follower.damping = 99F;
        follower.gameObject.SetActive(true);
        ActionObjectDragController controller = Make<ActionObjectDragController>();
        BoxCollider2D box = controller.gameObject.AddComponent<BoxCollider2D>();
        controller.actionObjectDragFollow = follower;
        controller.gameObject.SetActive(true);
        EngineHost.Step();
        EngineHost.MouseMove(new Vector3(700F, 500F, 0F));
        ((IPointerDownHandler)controller).OnPointerDown(null);
        EngineHost.Step();
        // While held, the controller's collider is disabled and the follower sits at x 2.
        Assert.True(!box.enabled && Mathf.Abs(follower.transform.position.x - 2F) < 0.001F);
        ((IPointerUpHandler)controller).OnPointerUp(null);
        EngineHost.Step();
        // One frame after release the collider is back on, and with damping 99 the follower is
        // already home at its starting origin with the return finished.
        Assert.True(box.enabled && follower.transform.position == Vector3.zero && !follower.comeback);
    }

    [Fact]
    public void AutoDataMaterialTakesMaterialAndSpriteFromItsImageOnlyWhenUnset()
    {
        Image image = Make<Image>();
        image.material = new Material(Shader.Find("UI/Default"));
        image.sprite = Sprite.Create(new Texture2D(8, 4), new Rect(0F, 0F, 8F, 4F), Vector2.zero);
        // Two components on the same object; only the second gets a material before the object
        // wakes.
        AutoDataMaterialFromImage auto = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        AutoDataMaterialFromImage preset = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        Material own = new Material(Shader.Find("Sprites/Default"));
        preset.material = own;
        // Activation wakes both, and that is when they read the Image.
        image.gameObject.SetActive(true);
        Assert.True(auto.material == image.material && auto.sprite == image.sprite);
        // An assigned material is kept, while the unset sprite is still taken from the Image.
        Assert.True(preset.material == own && preset.sprite == image.sprite);
    }
}
