/// <summary>
/// Scene ids, as in the game config and PurchaseUtils' popup names.
/// </summary>
public static class ScenesDefinitions
{
    public const string SCENE_DRESSUP = "DressUp";
    public const string SCENE_MAKEUP = "MakeUp";
    public const string SCENE_CONCERT = "Concert";
    public const string SCENE_BACKSTAGE = "Backstage";
    public const string SCENE_FANGEARSHOP = "FanGearShop";
    public const string SCENE_CATERING = "Catering";
}
