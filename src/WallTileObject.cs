using UnityEngine;

/// <summary>
/// A wall on a tile: while raised it holds the tile so nothing can enter; Toggle raises or lowers
/// it. A wall cannot rise onto an occupied tile.
/// </summary>
public class WallTileObject : MonoBehaviour
{
	[SerializeField]
	private bool isRaised = true;

	private TileRoot tileRoot;

	public void SetUp(ILevelModel model)
	{
		tileRoot = GetComponentInParent<TileRoot>();
		ApplyRaisedState();
	}

	public void Toggle()
	{
		isRaised = !isRaised;
		ApplyRaisedState();
	}

	private void ApplyRaisedState()
	{
		if (isRaised)
		{
			tileRoot.ClaimTile(this);
		}
		else
		{
			tileRoot.UnclaimTile(this);
		}
	}
}
