/// <summary>
/// Lists the five giants by name, valued 0 to 4.
/// </summary>
public enum Giants { Curiosity, Joy, Anger, Anxiety, Hope }
