using UnityEngine;

/// <summary>
/// Data of a scroll item: its purchase ids and the config (wardrobe, girl or garment) it stands for.
/// </summary>
public class DataToolConfigStatic : DataBase
{
    public PurchaseDefs purchaseId;
    public PurchasePopupDefs purchasePopupId;
    public ToolConfigStatic toolConfigStatic;
}
