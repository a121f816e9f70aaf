using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : TestKit
{
    /// <summary>
    /// Two hierarchy entries share paymentId "all" and only the first has children, so getting two
    /// children back shows the first match wins. lockMode 1 and sceneTargetTriggerMode 1 import as
    /// VIDEO_LOCK and EVENT_TRIGGER.
    /// </summary>
    const string PaymentsJson = @"{""version"":""1"",""defaultConfigId"":""Release"",
""configABTest"":[{""id"":""Release"",""lockConfig"":[{""sceneId"":""DressUp"",""lockMode"":1,""sceneTargetTriggerMode"":1,""lockTargetTriggerTime"":30,
""customParameters"":[{""parameterId"":""ActionCount"",""parameterValue"":""3""}]}]},{""id"":""TestB"",""lockConfig"":[]}],
""versionConfig"":{""hierarchy"":[{""paymentId"":""all"",""children"":[""dressup"",""makeup""]},{""paymentId"":""all"",""children"":[]}],
""popUpButtonsConfig"":[{""popupButtonId"":""DressUp_1"",""payment"":""dressup""}]}}";

    /// <summary>
    /// Header row: ID, then one column per language; each later row is an id with one text per
    /// language.
    /// </summary>
    const string Csv = "ID;en;es\nhello;Hi;Hola\nbye;Bye;Adios\n";

    /// <summary>
    /// One key per slot family so every slot can be built. Thresholds: state "S", 3 actions, 2
    /// finished zones. The time and mix triggers wait 1f, in seconds.
    /// </summary>
    static LockTriggerData AllKeys()
    {
        return new LockTriggerData(1f, Params("BackstageSlotState", "S", "CateringSlotState", "S", "ConcertSlotState", "S",
            "FanGearShopSlotState", "S", "ActionCount", "3", "CompletedZonesCount", "2"));
    }

    static PaymentsConfigAsset ImportedPayments()
    {
        PaymentsConfigAsset asset = ScriptableObject.CreateInstance<PaymentsConfigAsset>();
        Assert.True(asset.ImportFromJsonString(PaymentsJson));
        return asset;
    }

    static LocalizationAsset ParsedLocalization()
    {
        LocalizationAsset asset = ScriptableObject.CreateInstance<LocalizationAsset>();
        asset.defaultLanguage = "en";
        asset.localAsset = new TextAsset(Csv);
        asset.Parse();
        return asset;
    }

    /// <summary>
    /// The clock moves before Update so the trigger sees the new time in the same call.
    /// </summary>
    static void Tick(LockSceneTriggerBase trigger, float seconds)
    {
        EngineHost.Step(seconds);
        trigger.Update();
    }

    [Theory]
    [InlineData("DressUp", typeof(LockDressupSlot), typeof(LockDressupSlotTimer))]
    [InlineData("MakeUp", typeof(LockMakeUpSlot), typeof(LockMakeUpSlotTimer))]
    [InlineData("Concert", typeof(LockConcertSlot), typeof(LockConcertSlotTimer))]
    [InlineData("Backstage", typeof(LockBackstageSlot), typeof(LockBackstageTimer))]
    [InlineData("FanGearShop", typeof(LockFanGearShopSlot), typeof(LockFanGearShopTimer))]
    [InlineData("Catering", typeof(LockCateringSlot), typeof(LockCateringTimer))]
    [InlineData("HallOfFame", typeof(LockSceneTriggerBase), typeof(LockSceneTriggerBase))]
    public void FactoryGivesSlotForEventTimerForMixAndTimeTriggerOtherwise(string sceneId, Type slot, Type timer)
    {
        // HallOfFame has no slot class, so every mode gives the base trigger.
        Assert.IsType(slot, LockSceneTriggerFactory.GetLockSceneTrigger(sceneId, LockTriggerModeEnum.EVENT_TRIGGER, AllKeys()));
        Assert.IsType(timer, LockSceneTriggerFactory.GetLockSceneTrigger(sceneId, LockTriggerModeEnum.MIX_TRIGGER, AllKeys()));
        Assert.IsType<LockSceneTriggerBase>(LockSceneTriggerFactory.GetLockSceneTrigger(sceneId, LockTriggerModeEnum.TIME_TRIGGER, AllKeys()));
    }

    [Theory]
    [InlineData("HallOfFame", LockTriggerModeEnum.TIME_TRIGGER)]
    [InlineData("DressUp", LockTriggerModeEnum.MIX_TRIGGER)]
    [InlineData("Catering", LockTriggerModeEnum.MIX_TRIGGER)]
    public void TimeAndMixTriggersLockOnceTheirTimeIsUp(string sceneId, LockTriggerModeEnum mode)
    {
        LockSceneTriggerBase trigger = LockSceneTriggerFactory.GetLockSceneTrigger(sceneId, mode, AllKeys());
        // 0.6 s is under the 1 s time; 1.2 s in total is past it.
        Tick(trigger, 0.6f);
        Assert.False(trigger.HasToLock());
        Tick(trigger, 0.6f);
        Assert.True(trigger.HasToLock());
    }

    // own: the slot's family among state name, action count, finished zones. Other families' events never lock it.
    [Theory]
    [InlineData("Backstage", 0)]
    [InlineData("Catering", 0)]
    [InlineData("Concert", 0)]
    [InlineData("FanGearShop", 0)]
    [InlineData("DressUp", 1)]
    [InlineData("MakeUp", 2)]
    public void EventSlotsLockOnlyOnTheirOwnEvent(string sceneId, int own)
    {
        LockSceneTriggerBase trigger = LockSceneTriggerFactory.GetLockSceneTrigger(sceneId, LockTriggerModeEnum.EVENT_TRIGGER, AllKeys());
        SceneEventData[] reaching = { new SceneEventDataChangeState("S"), new SceneEventDataActionCount(5), new SceneEventDataMakeUpFinishedZones(2) };
        // 5 s is far past the time, yet an event slot must not lock on time alone.
        Tick(trigger, 5f);
        // A null event is ignored, not thrown on.
        trigger.HandleSceneEvent(null);
        // Each family's event short of its threshold: "Other" is not "S", 2 actions are under 3, 1
        // zone is under 2.
        trigger.HandleSceneEvent(new SceneEventDataChangeState("Other"));
        trigger.HandleSceneEvent(new SceneEventDataActionCount(2));
        trigger.HandleSceneEvent(new SceneEventDataMakeUpFinishedZones(1));
        // Every other family's event at its threshold must leave this slot open.
        for (int i = 0; i < reaching.Length; i++)
        {
            if (i != own)
            {
                trigger.HandleSceneEvent(reaching[i]);
            }
        }
        Assert.False(trigger.HasToLock());

        trigger.HandleSceneEvent(reaching[own]);
        Assert.True(trigger.HasToLock());
    }

    // Concert without its key locks only on an empty state name; an unparsable count locks on the first count.
    [Fact]
    public void SlotParameters_MissingKey_UnparsableCount_DuplicateIds_Null()
    {
        LockSceneTriggerBase concert = new LockConcertSlot(new LockTriggerData(1f, Params()));
        concert.HandleSceneEvent(new SceneEventDataChangeState("Concert"));
        Assert.False(concert.HasToLock());
        concert.HandleSceneEvent(new SceneEventDataChangeState(string.Empty));
        Assert.True(concert.HasToLock());

        LockSceneTriggerBase dressup = new LockDressupSlot(new LockTriggerData(1f, Params("ActionCount", "many")));
        dressup.HandleSceneEvent(new SceneEventDataActionCount(0));
        Assert.True(dressup.HasToLock());

        // A repeated key keeps the first value, 3, not the later 7.
        LockTriggerData data = new LockTriggerData(2f, Params("ActionCount", "3", "ActionCount", "7"));
        Assert.Single(data.customData);
        Assert.Equal("3", data.customData["ActionCount"]);

        // Null parameters give an empty dictionary, not a null one.
        LockTriggerData empty = new LockTriggerData(2f, null);
        Assert.Empty(empty.customData);
    }

    [Theory]
    [InlineData(PurchaseDefs.SCENE_DRESSUP, "com.elvetec.mrg.dressup")]
    [InlineData((PurchaseDefs)99, "")]
    public void PurchaseIdsAreStoreProductsOrEmpty(PurchaseDefs purchase, string expected)
    {
        Assert.Equal(expected, PurchaseUtils.GetPurchaseId(purchase));
        Assert.Equal(purchase != (PurchaseDefs)99, PurchaseUtils.ExistsPurchase(purchase));
    }

    [Theory]
    [InlineData(PurchasePopupDefs.SUPER_ALL, "RewardedVideo")]
    [InlineData((PurchasePopupDefs)99, "")]
    public void PurchasePopupIdsAreSceneNamesOrEmpty(PurchasePopupDefs popup, string expected)
    {
        Assert.Equal(expected, PurchaseUtils.GetPurchasePopupId(popup));
        Assert.Equal(popup != (PurchasePopupDefs)99, PurchaseUtils.ExistsPurchasePopup(popup));
    }

    [Fact]
    public void PaymentsConfigImportsJsonAndBadJsonKeepsTheOldConfig()
    {
        PaymentsConfigAsset asset = ImportedPayments();
        LockConfigItem lockConfig = asset.config.configABTest[0].lockConfig[0];
        Assert.Equal(LockModeEnum.VIDEO_LOCK, lockConfig.lockMode);
        Assert.Equal(LockTriggerModeEnum.EVENT_TRIGGER, lockConfig.sceneTargetTriggerMode);
        Assert.Equal("3", lockConfig.customParameters[0].parameterValue);

        PaymentsConfig old = asset.config;
        // Truncated JSON: the import fails and the earlier config object is kept, not replaced.
        Assert.False(asset.ImportFromJsonString("{\"version\": [1,"));
        Assert.Same(old, asset.config);
    }

    [Theory]
    [InlineData("testb", false, "TestB")]
    [InlineData("Missing", true, "Release")]
    [InlineData("Missing", false, null)]
    [InlineData("", true, "Release")]
    [InlineData(null, false, null)]
    public void ABTestConfigIsFoundIgnoringCaseWithOptionalDefault(string id, bool useDefault, string expected)
    {
        ABTestConfigItem item = ImportedPayments().GetABTestConfig(id, useDefault);
        Assert.Equal(expected, item == null ? null : item.id);
    }

    [Fact]
    public void VersionConfigLooksUpTheFirstEntryById()
    {
        VersionConfig version = ImportedPayments().config.versionConfig;
        Assert.Equal(2, version.GetHierarchyItem("all").children.Length);
        // Only paymentId is matched, so a child id such as "dressup" finds nothing.
        Assert.Null(version.GetHierarchyItem("dressup"));
        Assert.Null(version.GetHierarchyItem(""));
        Assert.Equal("dressup", version.GetPopUpButtonItem("DressUp_1").payment);
        Assert.Null(version.GetPopUpButtonItem("DressUp_9"));
        Assert.Null(version.GetPopUpButtonItem(null));
    }

    [Fact]
    public void LocalizationParsesItsTextAssetFallsBackOnlyWhenAskedAndAMalformedRowKeepsTheTable()
    {
        LocalizationAsset asset = ParsedLocalization();
        Assert.Equal(new List<string> { "en", "es" }, asset.supportedLanguages);
        Assert.Equal("Adios", asset.GetLocalizedId("bye", "es"));
        // fr is not supported, so the default language, en, is used; passing false turns that off
        // and gives an empty string.
        Assert.Equal("Hi", asset.GetLocalizedId("hello", "fr"));
        Assert.Equal("", asset.GetLocalizedId("hello", "fr", false));
        // An unknown id gives an empty string, not null.
        Assert.Equal("", asset.GetLocalizedId("unknown", "en"));

        // This row has fewer texts than languages; the parse is dropped and the earlier table
        // stays.
        asset.Parse("ID;en;es\nhello;Hi\n");
        Assert.Equal("Hola", asset.GetLocalizedId("hello", "es"));
        Assert.Equal(2, asset.localizationList.Count);
    }

    [Fact]
    public void LocalizationAddsAndRemovesLanguagesAndTranslations_SavedAsCsvParsesBack()
    {
        LocalizationAsset asset = ParsedLocalization();
        asset.AddLanguage("fr");
        // Adding a language twice keeps one; the new language gets an empty text for each existing
        // id.
        asset.AddLanguage("fr");
        Assert.Equal(new List<string> { "en", "es", "fr" }, asset.supportedLanguages);
        Assert.True(asset.ExistsLocalizedId("bye", "fr"));
        Assert.Equal("", asset.GetLocalizedId("bye", "fr"));

        asset.AddTranslation("new");
        // The second add of the same id is ignored: fr holds hello, bye and new, 3 entries.
        asset.AddTranslation("new");
        Assert.Equal(3, asset.localizationList[2].translations.Count);

        // Removing en shifts later languages down, so fr moves from index 2 to 1.
        asset.RemoveLanguage("en");
        Assert.Equal(new List<string> { "es", "fr" }, asset.supportedLanguages);
        Assert.Equal("Hola", asset.GetLocalizedId("hello", "es"));
        Assert.Equal("fr", asset.localizationList[1].language);

        string path = Path.Combine(EngineHost.PersistentDataPath, "loc", "texts.csv");
        // The written CSV must parse back with the same languages and texts.
        asset.SaveAsCsv(path);
        LocalizationAsset copy = ScriptableObject.CreateInstance<LocalizationAsset>();
        copy.Parse(File.ReadAllText(path));
        Assert.Equal(new List<string> { "es", "fr" }, copy.supportedLanguages);
        Assert.Equal("Adios", copy.GetLocalizedId("bye", "es"));
        Assert.True(copy.ExistsLocalizedId("new", "fr"));
    }

    [Fact]
    public void MakeUpConfigurationCloneCopiesTheListButNotItsEntries()
    {
        MakeUpComponentsConfiguration original = new MakeUpComponentsConfiguration();
        original.componetConfigId = "lips";
        original.componentsConfig = new List<MakeUpComponentToolConfig> { new MakeUpComponentToolConfig() };

        // Shallow copy: the list is new, so adding to it leaves the original with one entry, but
        // the entries are shared.
        MakeUpComponentsConfiguration copy = original.Clone();
        copy.componentsConfig.Add(new MakeUpComponentToolConfig());
        Assert.Equal("lips", copy.componetConfigId);
        Assert.Single(original.componentsConfig);
        Assert.Same(original.componentsConfig[0], copy.componentsConfig[0]);

        // A null list stays null in the clone.
        original.componentsConfig = null;
        Assert.Null(original.Clone().componentsConfig);
    }
}
