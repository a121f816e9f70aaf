/// <summary>
/// Kinds of action object; scrolls and zones choose their behaviour by this type.
/// </summary>
public enum ActionObjectType
{
    WARDROBE,
    GIRL,
    PHOTO,
    GARMENT,
}
