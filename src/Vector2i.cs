/// <summary>
/// A tile's whole-number coordinate on the level grid.
/// </summary>
public struct Vector2i
{
    public int x;
    public int y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
