/*
 * Base for spawnables that take a tile set: subclasses supply ApplyTileSet, and destruction raises
 * OnSpawnableObjectDestroyed with this object after the base cleanup.
 */
using UnityEngine;

public abstract class GiantsSpawnableObject : SpawnableObject, ITileSetModifiable {
	#region Delegates
	public delegate void SpawnableObjectEventDelegate (GiantsSpawnableObject delegateObject);
	public event SpawnableObjectEventDelegate OnSpawnableObjectDestroyed;
	#endregion
	
	public abstract void ApplyTileSet (TileSet tileSet);
	
	protected override void OnDestroy() {	
		base.OnDestroy();	
		if (OnSpawnableObjectDestroyed != null) {
			OnSpawnableObjectDestroyed(this);
		}
	}		
}
