/// <summary>
/// Lists three reward categories: narrative, cosmetic and village.
/// </summary>
public enum RewardType { Narrative, Cosmetic, Village }
