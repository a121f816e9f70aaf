/// <summary>
/// Lock modes, purchase or video, with the explicit values 0 and 1.
/// </summary>
public enum LockModeEnum
{
    PURCHASE_LOCK = 0,
    VIDEO_LOCK = 1,
}
