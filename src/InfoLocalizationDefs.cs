/// <summary>
/// Texts of the info popups; the localization id of a value is its ToString().
/// </summary>
public enum InfoLocalizationDefs
{
    PHOTO_CONFIRMATION,
    PHOTO_ERROR,
    SHOP_ERROR,
    PURCHASE_OK,
    PURCHASE_ERROR,
    RESTORE_OK,
    RESTORE_ERROR,
}
