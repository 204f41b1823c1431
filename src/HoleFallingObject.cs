/*
 * Sinks an object into a hole tile. FallIntoHole switches every child sprite to the masking
 * material on the tile sorting layer, tweens the transform to the hole's bottom over fallTime
 * along holeFallCurve, and raises OnFallIntoHole when the tween finishes.
 */
using UnityEngine;
using System;


public class HoleFallingObject : MonoBehaviour
{
	#region Public Events
	public event Action OnFallIntoHole;
	#endregion

	#region Serialized Fields

	[SerializeField]
	private Material holeMaskingMaterial;

	[SerializeField]
	private float fallTime = .3f;

	[SerializeField]
	private AnimationCurve holeFallCurve;
	#endregion

	#region Private Fields
	private SpriteRenderer[] childSprites;
	private RendererSorter childSpriteSorter;
	private HoleTileObject targetHoleObject;
	#endregion

	#region Private Constants
	private string TILE_LAYER = "Tiles";
	#endregion

	#region MonoBehaviour Methods

	void Awake()
	{

	}

	void Start()
	{
		// Inactive children are included. Both lookups run in Start, so the swap methods need
		// Start to have run first.
		this.childSprites = GetComponentsInChildren<SpriteRenderer>(true);
		this.childSpriteSorter = GetComponentInChildren<RendererSorter>();
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Swaps all sprites on this tile to a masking material for clipping with hole tile
	/// </summary>
	public void SwapToHoleSprites()
	{
		for(int i = 0; i < childSprites.Length; i++)
		{
			this.childSprites[i].sharedMaterial = this.holeMaskingMaterial;
			// This is disabled inside the loop, so with no child sprites the sorter stays enabled.
			this.childSpriteSorter.enabled = false;
			this.childSprites[i].sortingLayerName = TILE_LAYER;
			// short.MaxValue is the highest sorting order a renderer takes, so these sprites draw
			// last within the tile layer.
			this.childSprites[i].sortingOrder = short.MaxValue;
		}
	}

	/// <summary>
	/// Triggers the falling animation into the designated hole tile.
	/// </summary>
	/// <param name="holeTile">Hole tile destination.</param>
	public void FallIntoHole(HoleTileObject holeTile)
	{
		this.targetHoleObject = holeTile;
		SwapToHoleSprites();

		TweenTransform fallTween = TweenTransform.Begin(gameObject,this.fallTime,transform,this.targetHoleObject.HoleBottom.transform);
		fallTween.animationCurve = this.holeFallCurve;
		fallTween.SetOnFinished(new EventDelegate.Callback(()=>
		{
			if(OnFallIntoHole!=null)
			{
				OnFallIntoHole();
			}
		}));
	}
	#endregion
}
