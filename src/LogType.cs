/// <summary>
/// The game's own log levels for DebugUtils; Info is a plain log line.
/// </summary>
public enum LogType { Info, Warning, Error }
