/// <summary>
/// Declares read-only collectible data, plus a variant that checks whether its reward can be given
/// and gives it.
/// </summary>
public interface ICollectible
{
	string ID { get; }
	string Name { get; }
	string Description { get; }
	string ImageName { get; }
	int Limit { get; }
	string Reward { get; }
	bool IsRecurring { get; }
}

public interface ICollectibleItem : ICollectible
{
	bool CanRewardCollectible();
	string RewardCollectible();
}
