/// <summary>
/// Lists the four deployment environments, from Develop through Production.
/// </summary>
public enum Environment { Develop, Staging, QA, Production }
