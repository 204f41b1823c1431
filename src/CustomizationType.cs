/// <summary>
/// Lists the three customization categories.
/// </summary>
public enum CustomizationType { Outfit, Hair, Face }
