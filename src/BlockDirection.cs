/// <summary>
/// Names three block directions: up, left and right, numbered 0 to 2.
/// </summary>
public enum BlockDirection
{
    UP,
    LEFT,
    RIGHT
}
