using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PromoTests : TestKit
{
    // The debug keys in the order of Sources(); each is also the name of the AppDefinitions field it overrides.
    static readonly string[] DebugKeys = { JsonSource.CUSTOM_SERVER_ROOT_URL, JsonSource.CUSTOM_HOME_COLLECTION_SERVER_URL,
        JsonSource.CUSTOM_PAYMENTS_JSON_NAME, JsonSource.CUSTOM_GAME_CONFIG_JSON_NAME, JsonSource.CUSTOM_ADS_CONFIG_JSON_NAME,
        JsonSource.CUSTOM_HOME_COLLECTION_JSON_NAME };

    static string[] Defaults()
    {
        return Array.ConvertAll(DebugKeys, delegate(string key) { return (string)typeof(AppDefinitions).GetField(key).GetValue(null); });
    }

    static string Png { get { return ContentServerUrl + "/promo/popup.png"; } }

    static string[] Sources()
    {
        return new string[] { JsonSource.GetServerRootUrl(), JsonSource.GetHomeCollectionServerUrl(), JsonSource.GetPaymentsConfigFileName(),
            JsonSource.GetGameConfigFileName(), JsonSource.GetAdsConfigFileName(), JsonSource.GetHomeCollectionFileName() };
    }

    static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }

    // A new process: the engine resets (PlayerPrefs reload from their file) and the static counts are forgotten.
    static void NewProcess()
    {
        EngineHost.Reset();
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(VideoSessionDataController).GetField("_loaded", flags).SetValue(null, false);
        typeof(VideoSessionDataController).GetField("videoSessionData", flags).SetValue(null, new Dictionary<string, int>());
    }

    static void Finger(TouchPhase phase, float x)
    {
        Touch touch = new Touch();
        touch.phase = phase;
        touch.position = new Vector2(x, 500F);
        EngineHost.SetTouches(touch);
        EngineHost.Step();
    }

    static Sprite Sprite8x4()
    {
        return Sprite.Create(new Texture2D(8, 4), new Rect(0F, 0F, 8F, 4F), new Vector2(0.5F, 0.5F));
    }

    // First element's size and both elements' positions.
    static string Layout(RectTransform a, RectTransform b)
    {
        return a.sizeDelta.x + "x" + a.sizeDelta.y + " " + a.anchoredPosition.x + "," + a.anchoredPosition.y + " " + b.anchoredPosition.x + "," + b.anchoredPosition.y;
    }

    class ProbeObject : ActionObject
    {
        public string calls = "";
        public override void Select() { calls += "S"; }
        public override void Deselect() { calls += "D"; }
        public override void Reset() { calls += "R"; }
    }

    [Fact]
    public void PopupPromoButtonDownloadsWhenAskedElseReusesTheCachedTexture()
    {
        HomeCollectionManager home = LoadHomeCollection();
        PopupPromoButton button = Make<PopupPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };

        button.LoadButtonImage(ContentServerUrl + "/promo/missing.png");
        EngineHost.Run(2);
        Assert.True(loaded == 0 && home.ShouldRefreshIngamePromoTextures());

        button.LoadButtonImage(Png);
        EngineHost.Run(2);
        Assert.True(loaded == 1 && button.imageDowloaded);
        Assert.Equal(new Rect(0F, 0F, 8F, 4F), button.buttonImage.sprite.rect);
        Assert.False(home.ShouldRefreshIngamePromoTextures());

        // No refresh asked: the cached texture comes back at once, whatever the url.
        button.buttonImage.sprite = null;
        button.LoadButtonImage("file:///nowhere.png");
        Assert.Equal(2, loaded);
        Assert.Same(home.GetIngamePopupTexture(), button.buttonImage.sprite.texture);

        button.url = "https://promo.example/app";
        Assert.Contains("[Application] OpenURL https://promo.example/app", Output(button.ButtonPushed));
    }

    [Fact]
    public void SpecialPromoButtonTracksTheClickAndOpensItsUrlWhenTheAppIsMissing()
    {
        LoadHomeCollection();
        SpecialPromoButton button = Make<SpecialPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        button.scheme = "com.example.promoapp";
        button.url = "https://promo.example/app";
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };
        button.LoadButtonImage(new Texture2D(8, 4));
        Assert.True(loaded == 1 && button.buttonImage.sprite.rect.width == 8F);

        string log = Output(button.ButtonPushed);
        Assert.Contains("[Analytics] navigation_special_popup action=CLICK appId=1001", log);
        Assert.Contains("app not installed", log);
        Assert.Contains("OpenURL https://promo.example/app", log);

        Assert.Contains("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("False"); }));
        Assert.DoesNotContain("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("True"); }));
    }

    [Fact]
    public void IosCallbackAnswerOtherThanTrueOrFalseThrowsAndOpensNothing()
    {
        SpecialPromoButton button = Make<SpecialPromoButton>();
        string log = Output(delegate { Assert.Throws<FormatException>(delegate { button.OpenAppWithUrlSchemeCallback("yes"); }); });
        Assert.DoesNotContain("OpenURL", log);
    }

    [Fact]
    public void JsonSourceReadsAppDefinitionsOrTheDebugParamsWhileDebugIsActive()
    {
        for (int i = 0; i < DebugKeys.Length; i++)
        {
            DebugManager.Instance.SetDebugParam(DebugKeys[i], "custom-" + i);
        }
        Assert.Equal(Defaults(), Sources());
        DebugManager.Instance.activeDebug = true;
        Assert.Equal(new string[] { "custom-0", "custom-1", "custom-2", "custom-3", "custom-4", "custom-5" }, Sources());
    }

    [Fact]
    public void JsonSourceFallsBackToAppDefinitionsForADebugParamLeftEmptyOrUnset()
    {
        DebugManager.Instance.activeDebug = true;
        Assert.Equal(Defaults(), Sources());
        for (int i = 0; i < DebugKeys.Length; i++)
        {
            DebugManager.Instance.SetDebugParam(DebugKeys[i], "");
        }
        Assert.Equal(Defaults(), Sources());
    }

    [Fact]
    public void RemoteTexturesArriveWithTheImageSizeOrTheErrorFlagAndStopCancels()
    {
        RemoteTextureManager remote = SingletonGameObject<RemoteTextureManager>.Instance;
        GameObject go = new GameObject("PromoButton");
        List<string> got = new List<string>();
        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { got.Add(error + " " + t.width + "x" + t.height); });
        remote.GetTexture(ContentServerUrl + "/promo/missing.png", delegate(Texture2D t, bool error) { got.Add(error + " " + (t == null)); });
        remote.GetTextureForButton(Png, delegate(Texture2D t, bool error, GameObject b) { got.Add(error + " " + t.width + "x" + t.height + " " + (b == go)); }, go);
        EngineHost.Run(2);
        Assert.Equal(new string[] { "False 8x4", "True True", "False 8x4 True" }, got);

        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { got.Add("late"); });
        remote.Stop();
        EngineHost.Run(2);
        Assert.Equal(3, got.Count);
    }

    [Fact]
    public void VideoSessionCountsAreKeptPerIdAndSurviveANewProcess()
    {
        NewProcess();
        VideoSessionDataController.SetUserVideoSessionCount("DressUp", 2);
        VideoSessionDataController.AddUserVideoSessionCount("DressUp", 3);
        VideoSessionDataController.AddUserVideoSessionCount("MakeUp", 1);
        Assert.Equal(0, VideoSessionDataController.GetUserVideoSessionCount("Concert"));
        NewProcess();
        Assert.Equal(new int[] { 5, 1 }, new int[] { VideoSessionDataController.GetUserVideoSessionCount("DressUp"),
            VideoSessionDataController.GetUserVideoSessionCount("MakeUp") });
    }

    [Fact]
    public void ShippedLocalizationParsesExtendsAndSavesACsvThatReadsBack()
    {
        LocalizationAsset asset = ScriptableObject.CreateInstance<LocalizationAsset>();
        asset.localAsset = Resources.Load<TextAsset>("localization");
        asset.defaultLanguage = "en";
        asset.Parse();
        string english = asset.GetLocalizedId("SHOP_ERROR", "en");
        Assert.True(english != "" && english == asset.GetLocalizedId("SHOP_ERROR", "fr"));

        asset.AddLanguage("fr");
        asset.AddTranslation("PROMO");
        string path = Path.Combine(EngineHost.PersistentDataPath, "localization.csv");
        asset.SaveAsCsv(path);
        asset.RemoveLanguage("fr");
        Assert.False(asset.SupportLanguage("fr"));

        LocalizationAsset copy = ScriptableObject.CreateInstance<LocalizationAsset>();
        copy.Parse(File.ReadAllText(path));
        Assert.Equal(new List<string> { "en", "es", "fr" }, copy.supportedLanguages);
        Assert.Equal(asset.GetLocalizedId("SHOP_ERROR", "es"), copy.GetLocalizedId("SHOP_ERROR", "es"));
        Assert.True(copy.ExistsLocalizedId("PROMO", "es"));
    }

    [Fact]
    public void UnsupportedLanguageWithNoUsableDefaultGivesEmptyText()
    {
        LocalizationAsset asset = ScriptableObject.CreateInstance<LocalizationAsset>();
        asset.defaultLanguage = "de";
        asset.Parse("ID;en\nhello;Hi\n");
        string log = Output(delegate { Assert.Equal("", asset.GetLocalizedId("hello", "fr")); });
        Assert.Contains("[Warning] [LocalizationAsset] No Default language", log);
    }

    [Fact]
    public void OneFingerDragPansTheCameraAgainstTheFingerThenItGlidesAndSlowsDown()
    {
        TouchCameraControl pan = PanCamera(-1000F, 1000F);
        Transform cam = pan.transform;
        Finger(TouchPhase.Began, 300F);
        Finger(TouchPhase.Moved, 280F);
        Assert.Equal(20F, cam.position.x, 3);
        Finger(TouchPhase.Moved, 270F);
        Assert.Equal(30F, cam.position.x, 3);

        Finger(TouchPhase.Ended, 270F);
        EngineHost.SetTouches();
        float x0 = cam.position.x;
        EngineHost.Step();
        float x1 = cam.position.x;
        EngineHost.Step();
        Assert.True(x0 > 30F && x1 - x0 > cam.position.x - x1 && cam.position.x > x1);

        EngineHost.RunSeconds(4F);
        float rest = cam.position.x;
        EngineHost.Step();
        Assert.True(!pan.IsMoving && rest == cam.position.x);
    }

    [Fact]
    public void CameraPanStaysBetweenItsBoundsWhileDraggingAndGliding()
    {
        TouchCameraControl pan = PanCamera(-10F, 10F);
        Finger(TouchPhase.Began, 300F);
        Finger(TouchPhase.Moved, 350F);
        Assert.Equal(-10F, pan.transform.position.x);
        Finger(TouchPhase.Moved, 250F);
        Assert.Equal(10F, pan.transform.position.x);
        Finger(TouchPhase.Ended, 250F);
        EngineHost.SetTouches();
        EngineHost.RunSeconds(3F);
        Assert.Equal(10F, pan.transform.position.x);
    }

    [Fact]
    public void ScrollPlacesElementsAlongItsAxisWithAndWithoutTheSpritesAspect()
    {
        InfiniteScrollResizeBasedOnSprite scroll = Scroll(new Vector2(100F, 100F), new Vector2(200F, 100F));
        RectTransform a = (RectTransform)scroll.content.GetChild(0);
        RectTransform b = (RectTransform)scroll.content.GetChild(1);
        scroll.padding = 10F;
        scroll.RefreshList();
        Assert.Equal("100x100 -440,0 -280,0", Layout(a, b));
        scroll.horizontal = false;
        scroll.RefreshList();
        Assert.Equal("100x100 0,-440 0,-330", Layout(a, b));

        // a shows a 2:1 sprite; b has none and takes a's original aspect (1:1).
        a.GetComponent<Image>().sprite = Sprite8x4();
        b.sizeDelta = new Vector2(100F, 100F);
        scroll.rescaleRectBasedOnSprite = true;
        scroll.RefreshList();
        Assert.Equal("100x50 0,-465 0,-380", Layout(a, b));
        a.sizeDelta = new Vector2(100F, 100F);
        scroll.horizontal = true;
        scroll.RefreshList();
        Assert.Equal("200x100 -390,0 -230,0", Layout(a, b));
    }

    [Fact]
    public void ActionObjectManagerSelectsOneFindsByDataIdAndResetsTheCurrentOne()
    {
        ActionObjectManager manager = Make<ActionObjectManager>();
        ProbeObject a = Make<ProbeObject>("A");
        ProbeObject b = Make<ProbeObject>("B");
        b.gameObject.AddComponent<DataBase>().id = "hat";
        manager.actionObjects.Add(a);
        manager.actionObjects.Add(b);
        manager.Select(b);
        manager.Select(Make<ProbeObject>("Stranger"));
        Assert.True(a.calls == "D" && b.calls == "S" && manager.currentSelectedAO == b);
        Assert.Same(b, manager.FindActioObject("hat"));
        Assert.Null(manager.FindActioObject("shoe"));

        // Only a subclass sets the current object (protected).
        typeof(ActionObjectManager).GetField("_currentActionObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, b);
        manager.Reset();
        Assert.True(a.calls == "D" && b.calls == "SR");
    }

    [Fact]
    public void DragControllerPicksItsFollowerUpAndSendsItHomeSwitchingItsCollider()
    {
        MainCamera();
        ActionObjectDragFollow follower = Follower(Vector3.zero);
        ActionObjectDragController controller = Make<ActionObjectDragController>();
        BoxCollider2D box = controller.gameObject.AddComponent<BoxCollider2D>();
        controller.actionObjectDragFollow = follower;
        string events = "";
        controller.OnFollow += delegate { events += "follow "; };
        controller.OnComeback += delegate { events += "comeback"; };
        controller.gameObject.SetActive(true);
        EngineHost.Step();

        PointerEventData data = new PointerEventData(EventSystem.current);
        EngineHost.MouseMove(new Vector3(700F, 500F, 0F));
        ((IPointerDownHandler)controller).OnPointerDown(data);
        Assert.False(box.enabled);
        EngineHost.Step();
        Assert.Equal(2F, follower.transform.position.x, 3);

        ((IPointerUpHandler)controller).OnPointerUp(data);
        Assert.True(box.enabled);
        EngineHost.Step();
        Assert.True(follower.transform.position == Vector3.zero && !follower.comeback && events == "follow comeback");
    }

    [Fact]
    public void DragInstantiateSpawnsAFollowingCopyOfItsPrefab()
    {
        MainCamera();
        GameObject prefab = EngineHost.CreateAsset("Sticker");
        prefab.AddComponent<ActionObjectDragFollow>().damping = 99F;
        ActionObjectDragInstantiate source = Make<ActionObjectDragInstantiate>();
        source.prefab = prefab;
        source.transform.position = new Vector3(3F, 1F, 0F);
        source.gameObject.SetActive(true);
        EngineHost.MouseMove(new Vector3(700F, 500F, 0F));
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.delta = new Vector2(5F, 0F);
        source.OnInitializePotentialDrag(data);
        source.OnBeginDrag(data);
        ActionObjectDragFollow copy = UnityEngine.Object.FindObjectOfType<ActionObjectDragFollow>();
        Assert.True(copy.dragging && copy.follow && copy.InitPosition == source.transform.position);

        EngineHost.Step();
        EngineHost.MouseMove(new Vector3(800F, 500F, 0F));
        EngineHost.Step();
        Assert.Equal(4F, copy.transform.position.x, 3);
        Assert.Equal(1F, copy.transform.position.y, 3);
        Assert.True(source.transform.position == new Vector3(3F, 1F, 0F) && source.state == ActionObjectDrag.ActionObjectDragState.POTENTIAL_DRAG);
    }

    [Fact]
    public void AutoDataMaterialTakesMaterialAndSpriteFromItsImageOnlyWhenUnset()
    {
        Image image = Make<Image>();
        image.material = new Material(Shader.Find("UI/Default"));
        image.sprite = Sprite8x4();
        AutoDataMaterialFromImage auto = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        AutoDataMaterialFromImage preset = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        Material own = new Material(Shader.Find("Sprites/Default"));
        preset.material = own;
        image.gameObject.SetActive(true);
        Assert.True(auto.material == image.material && auto.sprite == image.sprite);
        Assert.True(preset.material == own && preset.sprite == image.sprite);
    }
}
