/// <summary>
/// Popup priority levels with widely spaced values, from 0 up to 1000.
/// </summary>
public enum PopupPriority { LOW = 0, NORMAL = 100, HIGH = 200, CRITICAL = 1000 }
