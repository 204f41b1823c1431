/*
 * Plays full-screen fades through two alpha tweens and raises an event when the matching Handle
 * method reports that a fade out or fade in has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Camera))]
public class GameplayUICamera : MonoBehaviour
{
    public event Action OnFadeOutFinished;

    public event Action OnFadeInFinished;

    [SerializeField, Header("----- Flat fade effect -----")]
    private Image fadeImage;

	[SerializeField]
	private UGUITweenAlpha fadeToBlackTween;

	[SerializeField]
	private UGUITweenAlpha fadeFromBlackTween;

	public void FadeToBlack()
	{
		// Resetting first makes each call restart the tween from its start, even if an earlier
		// fade is running or done.
		fadeToBlackTween.ResetToBeginning();
		fadeToBlackTween.PlayForward();
	}

	public void FadeInFromBlack()
	{
		fadeFromBlackTween.ResetToBeginning();
		fadeFromBlackTween.PlayForward();
	}

	public void HandleFadeOutFinished()
	{
		// The null check skips raising an event that has no subscribers, which would otherwise
		// throw.
		if (OnFadeOutFinished != null)
		{
			OnFadeOutFinished();
		}
	}

	public void HandleFadeInFinished()
	{
		if (OnFadeInFinished != null)
		{
			OnFadeInFinished();
		}
	}
}
