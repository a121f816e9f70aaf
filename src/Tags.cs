/// <summary>
/// Tag names for point painter and point eraser objects.
/// </summary>
public static class Tags
{
    public const string POINT_PAINTER = "PointPainter";
    public const string POINT_ERASER = "PointEraser";
}
