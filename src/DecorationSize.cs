/// <summary>
/// Lists the decoration sizes, with Ground as a fourth category.
/// </summary>
public enum DecorationSize { Small, Medium, Large, Ground }
