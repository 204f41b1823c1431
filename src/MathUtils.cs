public static class MathUtils
{
    /// <summary>
    /// Both bounds are included.
    /// </summary>
    public static bool Between(int value, int min, int max)
    {
        return value >= min && value <= max;
    }
}
