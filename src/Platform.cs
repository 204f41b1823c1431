/// <summary>
/// Lists the three platform values, numbered 0 to 2.
/// </summary>
public enum Platform { iOS, Android, Amazon }
