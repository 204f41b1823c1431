/// <summary>
/// Lists three level completion tiers, from Low to High.
/// </summary>
public enum LevelCompletionTier { Low, Med, High }
