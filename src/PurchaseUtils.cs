using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Definiciones de las tiendas dentro del A/B Testing.
/// </summary>
public static class PurchaseUtils 
{
    static Dictionary<PurchaseDefs, string> _purchases;
    /// <summary>
    /// Represents all the recognized PurchaseDefs
    /// that correspond to a Purchasable item in Apple App Store.
    /// </summary>
    static PurchaseUtils()
    {
        // Runs once, before the first use of PurchaseUtils. Add throws on a repeated key, which
        // would fail type initialization and break every member.
        Dictionary<PurchaseDefs, string> dict = new Dictionary<PurchaseDefs, string>();

        // Initialize the dict
        dict.Add(PurchaseDefs.NONE, string.Empty);

        // These are the store product ids returned by GetPurchaseId.
        dict.Add(PurchaseDefs.SCENE_BACKSTAGE, "com.elvetec.mrg.backstage");
        dict.Add(PurchaseDefs.SCENE_CATERING, "com.elvetec.mrg.catering");
        dict.Add(PurchaseDefs.SCENE_CONCERT, "com.elvetec.mrg.concert");
        dict.Add(PurchaseDefs.SCENE_DRESSUP, "com.elvetec.mrg.dressup");
        dict.Add(PurchaseDefs.SCENE_FANGEARSHOP, "com.elvetec.mrg.fangear");
        dict.Add(PurchaseDefs.SCENE_MAKEUP, "com.elvetec.mrg.makeup");

        // don't exist
        dict.Add(PurchaseDefs.SCENE_HALLOFFAME, string.Empty);
        
        // create the PurchasableAll
        dict.Add(PurchaseDefs.SUPER_ALL, "com.elvetec.mrg.all");
                
        _purchases = dict;

        Dictionary<PurchasePopupDefs, string> popupDict = new Dictionary<PurchasePopupDefs, string>();

        // Initialize the dict
        popupDict.Add(PurchasePopupDefs.NONE, string.Empty);

        popupDict.Add(PurchasePopupDefs.SCENE_BACKSTAGE, "Backstage");
        popupDict.Add(PurchasePopupDefs.SCENE_CATERING, "Catering");
        popupDict.Add(PurchasePopupDefs.SCENE_CONCERT, "Concert");
        popupDict.Add(PurchasePopupDefs.SCENE_DRESSUP, "DressUp");
        popupDict.Add(PurchasePopupDefs.SCENE_FANGEARSHOP, "FanGearShop");
        popupDict.Add(PurchasePopupDefs.SCENE_MAKEUP, "MakeUp");
        popupDict.Add(PurchasePopupDefs.SCENE_HALLOFFAME, "HallOfFame");
        popupDict.Add(PurchasePopupDefs.SCENE_HOME, "Home");
        popupDict.Add(PurchasePopupDefs.SUPER_ALL, "RewardedVideo");

        _purchasePopups = popupDict;
    }

    /// <summary>
    /// Returns true if the given purchase definition exists.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool ExistsPurchase(PurchaseDefs p)
    {
        return _purchases.ContainsKey(p);
    }
    /// <summary>
    /// Returns the platform id associated with the given Definition
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static string GetPurchaseId(PurchaseDefs p)
    {
        // Unknown definitions also give an empty string, so an empty string can mean no entry or
        // no store product, as for NONE and SCENE_HALLOFFAME.
        string id = string.Empty;

        if (ExistsPurchase(p))
        {
            id = _purchases[p];
        }

        return id;
    }

    private static Dictionary<PurchasePopupDefs, string> _purchasePopups;

    public static bool ExistsPurchasePopup(PurchasePopupDefs p)
    {
        return _purchasePopups.ContainsKey(p);
    }
    /// <summary>
    /// Unknown definitions give an empty string, the same as NONE.
    /// </summary>
    public static string GetPurchasePopupId(PurchasePopupDefs p)
    {
        string id = string.Empty;

        if (ExistsPurchasePopup(p))
        {
            id = _purchasePopups[p];
        }

        return id;
    }
}
