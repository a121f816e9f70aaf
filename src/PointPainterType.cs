/// <summary>
/// Two modes a point painter can take: normal painting or erasing.
/// </summary>
public enum PointPainterType
{
    NORMAL,
    ERASER,
}
