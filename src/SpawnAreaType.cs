/// <summary>
/// Names four spawn areas, combining left or right with top or bottom.
/// </summary>
public enum SpawnAreaType
{
    LEFT_TOP,
    LEFT_BOTTOM,
    RIGHT_TOP,
    RIGHT_BOTTOM
}
