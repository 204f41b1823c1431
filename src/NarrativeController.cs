/*
 * Shows narrative text in a cinematic overlay: two letterbox bars slide in from off-screen, then a
 * tinted background and the label fade in with the text. Start parks the bars out of view and
 * zeroes both alphas, keeping the background's authored alpha for later fade-ins. ShowNarrative
 * slides the bars in only if they are not already shown, then hands off to UpdateNarrativeLabel,
 * which cross-fades to the new text. HideNarrative runs in reverse: the text fades first, and the
 * bars slide out once that fade finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NarrativeController : MonoBehaviour
{

	private const float LETTERBOX_ANIM_DURATION = 1f;
	private const float TEXT_ANIM_DURATION = 1f;

	[SerializeField]
	private CanvasGroup managingCanvasGroup;
	[SerializeField]
	private Image letterBoxTop;
	[SerializeField]
	private Image letterBoxBottom;
	[SerializeField]
	private Image textBackground;
	[SerializeField]
	private Text narrativeLabel;

	/// <summary>
	/// The text background alpha.
	/// </summary>
	private float textBgAlpha;

	private bool isLetterBoxShown;
	private Vector3 letterBoxHiddenPos = Vector3.zero;

	private void Awake()
	{
	}

	void Start()
	{
		// Set start pos 
		RectTransform rectTransform = letterBoxTop.rectTransform;
		// The hidden offset is the top bar's own height, so the bar sits one height above its
		// resting spot; the bottom bar uses the negated vector.
		letterBoxHiddenPos = new Vector3(0, rectTransform.rect.height, 0f);

		letterBoxTop.transform.localPosition = letterBoxHiddenPos;
		letterBoxBottom.transform.localPosition = -letterBoxHiddenPos;

		// Fade out the background and text  
		Color c = textBackground.color;
		// Keep the authored alpha so fade-ins restore it instead of going fully opaque.
		textBgAlpha = c.a;
		c.a = 0;
		textBackground.color = c;

		c = narrativeLabel.color;
		c.a = 0;
		narrativeLabel.color = c;

		// Disable initially
		managingCanvasGroup.blocksRaycasts = false;
	}

	public void ShowNarrative(string narrativeText, Action narrativeShownCallback = null)
	{
		// With the bars already in place, skip the slide and only swap the text.
		if (isLetterBoxShown)
		{
			UpdateNarrativeLabel(narrativeText, narrativeShownCallback);
		}
		else
		{
			managingCanvasGroup.blocksRaycasts = true;

			var animationTop = TweenPosition.Begin(letterBoxTop.gameObject, LETTERBOX_ANIM_DURATION, Vector3.zero);
			animationTop.method = UITweener.Method.EaseInOut;
			
			var animationBottom = TweenPosition.Begin(letterBoxBottom.gameObject, LETTERBOX_ANIM_DURATION, Vector3.zero);
			animationBottom.method = UITweener.Method.EaseInOut;

			// The label update waits for the bottom bar's one-shot finish event, and the flag is
			// set only there, so a second call during the slide starts the slide again.
			EventDelegate.Add(animationBottom.onFinished, delegate()
			{
				isLetterBoxShown = true;
				UpdateNarrativeLabel(narrativeText, narrativeShownCallback);
			}, true);
		}
	}

	public void HideNarrative(Action narrativeHiddenCallback)
	{
		managingCanvasGroup.blocksRaycasts = false;

		UGUITweenAlpha textBackgroundFade = UGUITweenAlpha.Begin(textBackground.gameObject, TEXT_ANIM_DURATION, 0f);
		textBackgroundFade.method = UITweener.Method.EaseInOut;

		UGUITweenAlpha narrativeTextFade = UGUITweenAlpha.Begin(narrativeLabel.gameObject, TEXT_ANIM_DURATION, 0f);
		narrativeTextFade.method = UITweener.Method.EaseInOut;

		EventDelegate.Add(narrativeTextFade.onFinished, delegate()
		{
			var animationTop = TweenPosition.Begin(letterBoxTop.gameObject, LETTERBOX_ANIM_DURATION, letterBoxHiddenPos);
			animationTop.method = UITweener.Method.EaseInOut;
			
			var animationBottom = TweenPosition.Begin(letterBoxBottom.gameObject, LETTERBOX_ANIM_DURATION, -letterBoxHiddenPos);
			animationBottom.method = UITweener.Method.EaseInOut;

			// The flag is cleared as soon as the bars start leaving, not when they finish.
			isLetterBoxShown = false;

			if (narrativeHiddenCallback != null)
			{
				EventDelegate.Add(animationBottom.onFinished, delegate()
				{
					narrativeHiddenCallback();
				}, true);
			}
		}, true);
	}

	private void UpdateNarrativeLabel(string narrativeText, Action callback)
	{
		UGUITweenAlpha ta = null;

		// fade out if visible
		if (textBackground.color.a > 0)
		{
			// A background alpha above zero means text is visible, so fade it out first; ta ends
			// up holding the label fade.
			ta = UGUITweenAlpha.Begin(textBackground.gameObject, TEXT_ANIM_DURATION, 0f);
			ta.method = UITweener.Method.EaseInOut;

			ta = UGUITweenAlpha.Begin(narrativeLabel.gameObject, TEXT_ANIM_DURATION, 0f);
			ta.method = UITweener.Method.EaseInOut;
		}

		// Sets the new text, fades the background back to textBgAlpha and the label to 1, and
		// fires the callback after the label's fade-in ends.
		EventDelegate.Callback callbackDelegate = delegate() {
			narrativeLabel.text = narrativeText;

			ta = UGUITweenAlpha.Begin(textBackground.gameObject, TEXT_ANIM_DURATION, textBgAlpha);
			ta.method = UITweener.Method.EaseInOut;

			ta = UGUITweenAlpha.Begin(narrativeLabel.gameObject, TEXT_ANIM_DURATION, 1f);
			ta.method = UITweener.Method.EaseInOut;

			if (callback != null) {
				EventDelegate.Add (ta.onFinished, delegate() {
					callback ();
				}, true);
			}
		};

		// if null, no previous tween, update text now
		if (ta == null) {
			// No fade-out was started, so the text is set and faded in at once.
			callbackDelegate.Invoke ();
		} else {
			EventDelegate.Add (ta.onFinished, callbackDelegate, true);
		}
	}
}
