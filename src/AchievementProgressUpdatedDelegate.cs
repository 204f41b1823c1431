/// <summary>
/// Callback for when the progress of an achievement changes.
/// </summary>
public delegate void AchievementProgressUpdatedDelegate(string achievementId, int currentProgress, int requiredProgress);
