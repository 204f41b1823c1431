/// <summary>
/// How DebugUtils.Log reports a message.
/// </summary>
public enum DebugMessageType { Info, Warning, Error }
