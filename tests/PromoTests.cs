using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AnalyticsService;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PromoTests : TestKit
{
    static readonly string[] DebugKeys = { JsonSource.CUSTOM_SERVER_ROOT_URL, JsonSource.CUSTOM_HOME_COLLECTION_SERVER_URL,
        JsonSource.CUSTOM_PAYMENTS_JSON_NAME, JsonSource.CUSTOM_GAME_CONFIG_JSON_NAME, JsonSource.CUSTOM_ADS_CONFIG_JSON_NAME,
        JsonSource.CUSTOM_HOME_COLLECTION_JSON_NAME };

    static readonly string[] Defaults = { AppDefinitions.SERVER_ROOT_URL, AppDefinitions.HOME_COLLECTION_SERVER_URL,
        AppDefinitions.PAYMENTS_JSON_NAME, AppDefinitions.GAME_CONFIG_JSON_NAME, AppDefinitions.ADS_CONFIG_JSON_NAME,
        AppDefinitions.HOME_COLLECTION_JSON_NAME };

    static string Png { get { return ContentServerUrl + "/promo/popup.png"; } }

    static string[] Sources()
    {
        return new string[] { JsonSource.GetServerRootUrl(), JsonSource.GetHomeCollectionServerUrl(),
            JsonSource.GetPaymentsConfigFileName(), JsonSource.GetGameConfigFileName(), JsonSource.GetAdsConfigFileName(),
            JsonSource.GetHomeCollectionFileName() };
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
        Type type = typeof(VideoSessionDataController);
        type.GetField("_loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        type.GetField("videoSessionData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<string, int>());
    }

    static void Finger(TouchPhase phase, float x)
    {
        Touch touch = new Touch();
        touch.phase = phase;
        touch.position = new Vector2(x, 500F);
        EngineHost.SetTouches(touch);
        EngineHost.Step();
    }

    class ProbeObject : ActionObject
    {
        public string calls = "";
        public override void Select() { calls += "S"; }
        public override void Deselect() { calls += "D"; }
        public override void Reset() { calls += "R"; }
    }

    [Fact]
    public void PopupPromoButtonDownloadsWhenAskedThenReusesTheCachedTextureAndOpensItsUrl()
    {
        HomeCollectionManager home = LoadHomeCollection();
        PopupPromoButton button = Make<PopupPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };

        button.LoadButtonImage(ContentServerUrl + "/promo/missing.png");
        EngineHost.Run(2);
        Assert.Equal(0, loaded);
        Assert.Null(button.buttonImage.sprite);
        Assert.True(home.ShouldRefreshIngamePromoTextures());

        button.LoadButtonImage(Png);
        EngineHost.Run(2);
        Assert.Equal(1, loaded);
        Assert.True(button.imageDowloaded);
        Assert.Equal(new Rect(0F, 0F, 8F, 4F), button.buttonImage.sprite.rect);
        Assert.Same(home.GetIngamePopupTexture(), button.buttonImage.sprite.texture);
        Assert.False(home.ShouldRefreshIngamePromoTextures());

        // No refresh asked: the cached texture comes back at once, whatever the url.
        PopupPromoButton other = Make<PopupPromoButton>();
        other.buttonImage = other.gameObject.AddComponent<Image>();
        other.LoadButtonImage("file:///nowhere.png");
        Assert.Same(home.GetIngamePopupTexture(), other.buttonImage.sprite.texture);

        button.url = "https://promo.example/app";
        Assert.Contains("[Application] OpenURL https://promo.example/app", Output(button.ButtonPushed));
    }

    [Fact]
    public void SpecialPromoButtonShowsItsImageAndFallsBackToItsUrlWhenTheAppIsMissing()
    {
        LoadHomeCollection();
        SpecialPromoButton button = Make<SpecialPromoButton>();
        button.buttonImage = button.gameObject.AddComponent<Image>();
        button.scheme = "com.example.promoapp";
        button.url = "https://promo.example/app";
        int loaded = 0;
        button.OnImageLoaded += delegate { loaded++; };

        button.LoadButtonImage(new Texture2D(8, 4));
        Assert.Equal(1, loaded);
        Assert.Equal(8F, button.buttonImage.sprite.rect.width);

        string log = Output(button.ButtonPushed);
        KeyValuePair<string, Dictionary<string, object>> tracked = Analytics.Events[Analytics.Events.Count - 1];
        Assert.Equal("navigation_special_popup", tracked.Key);
        Assert.Equal("CLICK", tracked.Value["action"]);
        Assert.Equal("1001", tracked.Value["appId"]);
        Assert.Contains("app not installed", log);
        Assert.Contains("OpenURL https://promo.example/app", log);

        Assert.Contains("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("False"); }));
        Assert.DoesNotContain("OpenURL", Output(delegate { button.OpenAppWithUrlSchemeCallback("True"); }));
    }

    [Fact]
    public void IosCallbackWithAnAnswerOtherThanTrueOrFalseThrowsAndOpensNothing()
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
        Assert.Equal(Defaults, Sources());

        DebugManager.Instance.activeDebug = true;
        Assert.Equal(new string[] { "custom-0", "custom-1", "custom-2", "custom-3", "custom-4", "custom-5" }, Sources());
    }

    [Fact]
    public void JsonSourceFallsBackToAppDefinitionsForADebugParamLeftEmptyOrUnset()
    {
        DebugManager.Instance.activeDebug = true;
        Assert.Equal(Defaults, Sources());
        for (int i = 0; i < DebugKeys.Length; i++)
        {
            DebugManager.Instance.SetDebugParam(DebugKeys[i], "");
        }
        Assert.Equal(Defaults, Sources());
    }

    [Fact]
    public void RemoteTexturesArriveWithTheImageSizeOrTheErrorFlagAndStopCancelsThePendingOnes()
    {
        RemoteTextureManager remote = SingletonGameObject<RemoteTextureManager>.Instance;
        GameObject go = new GameObject("PromoButton");
        List<string> results = new List<string>();
        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { results.Add("load " + error + " " + t.width + "x" + t.height); });
        remote.GetTexture(ContentServerUrl + "/promo/missing.png", delegate(Texture2D t, bool error) { results.Add("get " + error + " " + (t == null)); });
        remote.GetTextureForButton(Png, delegate(Texture2D t, bool error, GameObject b) { results.Add("button " + error + " " + t.width + "x" + t.height + " " + (b == go)); }, go);
        EngineHost.Run(2);
        Assert.Equal(new string[] { "load False 8x4", "get True True", "button False 8x4 True" }, results);

        remote.LoadTexture(Png, delegate(Texture2D t, bool error) { results.Add("late"); });
        remote.Stop();
        EngineHost.Run(2);
        Assert.Equal(3, results.Count);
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
        Assert.Equal(5, VideoSessionDataController.GetUserVideoSessionCount("DressUp"));
        Assert.Equal(1, VideoSessionDataController.GetUserVideoSessionCount("MakeUp"));
    }

    [Fact]
    public void ShippedLocalizationParsesExtendsSavesAndReadsBack()
    {
        LocalizationAsset asset = ScriptableObject.CreateInstance<LocalizationAsset>();
        asset.localAsset = Resources.Load<TextAsset>("localization");
        asset.defaultLanguage = "en";
        asset.Parse();
        string english = asset.GetLocalizedId("SHOP_ERROR", "en");
        Assert.NotEqual("", english);
        Assert.Equal(english, asset.GetLocalizedId("SHOP_ERROR", "fr"));

        asset.AddLanguage("fr");
        asset.AddTranslation("PROMO");
        string path = Path.Combine(EngineHost.PersistentDataPath, "localization.csv");
        asset.SaveAsCsv(path);
        asset.RemoveLanguage("fr");

        LocalizationAsset copy = ScriptableObject.CreateInstance<LocalizationAsset>();
        copy.Parse(File.ReadAllText(path));
        Assert.Equal(new List<string> { "en", "es", "fr" }, copy.supportedLanguages);
        Assert.Equal(asset.GetLocalizedId("SHOP_ERROR", "es"), copy.GetLocalizedId("SHOP_ERROR", "es"));
        Assert.True(copy.ExistsLocalizedId("PROMO", "es"));
        Assert.False(asset.SupportLanguage("fr"));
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
        Assert.False(pan.IsMoving);
        float rest = cam.position.x;
        EngineHost.Step();
        Assert.Equal(rest, cam.position.x);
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
        Assert.Equal(new Vector2(-440F, 0F), a.anchoredPosition);
        Assert.Equal(new Vector2(-280F, 0F), b.anchoredPosition);

        scroll.horizontal = false;
        scroll.RefreshList();
        Assert.Equal(new Vector2(0F, -440F), a.anchoredPosition);
        Assert.Equal(new Vector2(0F, -330F), b.anchoredPosition);

        // a shows a 2:1 sprite; b has none and keeps a's original aspect (1:1).
        a.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 4), new Rect(0F, 0F, 8F, 4F), new Vector2(0.5F, 0.5F));
        b.sizeDelta = new Vector2(100F, 100F);
        scroll.rescaleRectBasedOnSprite = true;
        scroll.RefreshList();
        Assert.Equal(new Vector2(100F, 50F), a.sizeDelta);
        Assert.Equal(new Vector2(0F, -465F), a.anchoredPosition);
        Assert.Equal(new Vector2(0F, -380F), b.anchoredPosition);

        a.sizeDelta = new Vector2(100F, 100F);
        scroll.horizontal = true;
        scroll.RefreshList();
        Assert.Equal(new Vector2(200F, 100F), a.sizeDelta);
        Assert.Equal(new Vector2(-390F, 0F), a.anchoredPosition);
        Assert.Equal(new Vector2(-230F, 0F), b.anchoredPosition);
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
        Assert.Equal("D", a.calls);
        Assert.Equal("S", b.calls);
        Assert.Same(b, manager.currentSelectedAO);
        Assert.Same(b, manager.FindActioObject("hat"));
        Assert.Null(manager.FindActioObject("shoe"));

        // Only a subclass sets the current object (the field is protected).
        typeof(ActionObjectManager).GetField("_currentActionObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, b);
        manager.Reset();
        Assert.Equal("D", a.calls);
        Assert.Equal("SR", b.calls);
    }

    [Fact]
    public void DragControllerPicksItsFollowerUpAndSendsItHomeSwitchingItsCollider()
    {
        MainCamera();
        ActionObjectDragFollow follower = Follower(Vector3.zero);
        ActionObjectDragController controller = Make<ActionObjectDragController>();
        BoxCollider2D box = controller.gameObject.AddComponent<BoxCollider2D>();
        controller.actionObjectDragFollow = follower;
        controller.transform.position = new Vector3(1F, 1F, 5F);
        string events = "";
        controller.OnFollow += delegate { events += "follow "; };
        controller.OnComeback += delegate { events += "comeback"; };
        controller.gameObject.SetActive(true);
        EngineHost.Step();
        Assert.Equal(0F, controller.transform.position.z);

        PointerEventData data = new PointerEventData(EventSystem.current);
        EngineHost.MouseMove(new Vector3(700F, 500F, 0F));
        ((IPointerDownHandler)controller).OnPointerDown(data);
        Assert.False(box.enabled);
        EngineHost.Step();
        Assert.Equal(2F, follower.transform.position.x, 3);

        ((IPointerUpHandler)controller).OnPointerUp(data);
        Assert.True(box.enabled);
        EngineHost.Step();
        Assert.Equal(Vector3.zero, follower.transform.position);
        Assert.False(follower.comeback);
        Assert.Equal("follow comeback", events);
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
        Assert.Equal(ActionObjectDrag.ActionObjectDragState.DRAG, copy.state);
        Assert.True(copy.follow);
        Assert.Equal(new Vector3(3F, 1F, 0F), copy.InitPosition);

        EngineHost.Step();
        EngineHost.MouseMove(new Vector3(800F, 500F, 0F));
        EngineHost.Step();
        Assert.Equal(4F, copy.transform.position.x, 3);
        Assert.Equal(1F, copy.transform.position.y, 3);
        Assert.Equal(new Vector3(3F, 1F, 0F), source.transform.position);
        Assert.Equal(ActionObjectDrag.ActionObjectDragState.POTENTIAL_DRAG, source.state);
    }

    [Fact]
    public void AutoDataMaterialTakesMaterialAndSpriteFromItsImageOnlyWhenUnset()
    {
        Image image = Make<Image>();
        image.material = new Material(Shader.Find("UI/Default"));
        image.sprite = Sprite.Create(new Texture2D(8, 4), new Rect(0F, 0F, 8F, 4F), new Vector2(0.5F, 0.5F));
        AutoDataMaterialFromImage auto = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        AutoDataMaterialFromImage preset = image.gameObject.AddComponent<AutoDataMaterialFromImage>();
        Material own = new Material(Shader.Find("Sprites/Default"));
        preset.material = own;

        image.gameObject.SetActive(true);
        Assert.Same(image.material, auto.material);
        Assert.Same(image.sprite, auto.sprite);
        Assert.Same(own, preset.material);
        Assert.Same(image.sprite, preset.sprite);
    }
}
