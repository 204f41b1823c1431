/// <summary>
/// Lists the four compass move directions plus None.
/// </summary>
public enum MoveDirection { North, South, East, West, None }
