/*
 * Sets a colourization float on each configured material from a per-giant range, either at once or
 * as a timed animation. The latest awakened giant picks the range and whether the value sits at
 * its upper or lower end.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VillagerColourizationController : MonoBehaviour
{
	[Serializable]
	public struct GiantColourRange
	{
		public float lowerBound;
		public float upperBound;
	}

	[Serializable]
	public class ColourizationSetting
	{
		public Material colourizationMaterial;
		public GiantColourRange[] colourRanges;
	}

	[SerializeField]
	private ColourizationSetting[] colourSettings;
	[SerializeField]
	private float animationDuration = 5f;

	private const string COLOURIZATION_LERP = "_ColourizationLerp";


	/* PUBLIC METHODS */

	public void SetColourizationForGiant( Nullable<Giants> latestAwakenedGiant, bool isAnimated = false )
	{
		// Stops a running animation so an older one cannot overwrite the new value.
		StopAllCoroutines();

		bool hasValue = latestAwakenedGiant.HasValue;
		// With no giant, Curiosity's range is used at its lower bound.
		int giantIndex = (int)( hasValue ? latestAwakenedGiant.Value : Giants.Curiosity );

		if( isAnimated )
		{
			StartCoroutine( AnimateColourization( giantIndex, hasValue ) );
		}
		else
		{
			SetColourizationLerp( giantIndex, hasValue ? 1.0f : 0.0f );
		}
	}


	/* PRIVATE METHODS */

	private void SetColourizationLerp( int giantIndex, float lerpVal )
	{
		lerpVal = Mathf.Clamp01( lerpVal );
		for( int i = 0; i < colourSettings.Length; i++ )
		{
			ColourizationSetting settings = colourSettings[i];
			// colourRanges is indexed by the Giants value, so each setting needs an entry per
			// giant.
			GiantColourRange rangeSetting = settings.colourRanges[giantIndex];
			settings.colourizationMaterial.SetFloat( COLOURIZATION_LERP, Mathf.Lerp( rangeSetting.lowerBound, rangeSetting.upperBound, lerpVal ) );
		}
	}

	private IEnumerator AnimateColourization( int giantIndex, bool isAwakened )
	{
		float lerpFrom = isAwakened ? 0f : 1f;
		float lerpTo = 1f - lerpFrom;
		float elapsedAnimTime = 0f;

		while( elapsedAnimTime <= animationDuration )
		{
			SetColourizationLerp( giantIndex, Mathf.Lerp( lerpFrom, lerpTo, elapsedAnimTime / animationDuration ) );

			elapsedAnimTime += Time.deltaTime;
			yield return( null );
		}

		// The loop can stop short of t = 1, so the end value is set explicitly.
		SetColourizationLerp( giantIndex, lerpTo );
	}
}
