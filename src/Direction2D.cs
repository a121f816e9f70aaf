/// <summary>
/// Five values: ALL, then the four directions up, down, left and right.
/// </summary>
public enum Direction2D
{
    ALL,
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
