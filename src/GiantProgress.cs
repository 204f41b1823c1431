using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slides the per-giant progress bar in and out and plays level-complete and shard animations.
/// </summary>
public class GiantProgress : MonoBehaviour
{
    const float TWEEN_TIME = .5f;
    const float TWEEN_UP_DELAY = 1f;

    [SerializeField]
    private GiantProgressShards shardHandler;

    [SerializeField]
    private GiantProgressBars barHandler;

    // We want to show progress only if we are looking at one of the main giants
    // so this represents the currently selected giant.
    // Example:
    // You unlock pride, but are looking at Greed. The first chunk will be animated in as you select pride
    // if you unlock a second level, so long as you are still looking at pride, it should flash the second chunk    
    Giants? giant = null;

    int levelsCompleted;
    bool newLevelComplete;
    DataManager dm;
    TweenPosition tween;
    Coroutine delayCoroutine;

    bool isHidden;
    TweenDirection tweenDir;

    public event Action doneTweeningUp;

    enum TweenDirection
    {
        None,
        Up,
        Down,
    };

    /// <summary>
    /// A visible or moving bar is first slid down; a hidden, idle bar with a giant slides up after
    /// the delay.
    /// </summary>
    public void SetProgress(Giants? giant, int levelsCompleted = 0, bool levelWasCompleted = false)
    {
        this.giant = giant;

        // We subtract one here because -1 means nothing is completed
        // 0 means the zeroth level for this giant is completed
        this.levelsCompleted = levelsCompleted - 1;
        newLevelComplete = levelWasCompleted;

        // isHidden with a running tween means it is mid-slide up, so it is reversed.
        if (!isHidden || (isHidden && tweenDir != TweenDirection.None))
        {
            TweenDown();
        }
        else if (giant != null)
        {
            TweenUpDelay();
        }
    }

    public IEnumerator AnimateLevelCompleteChunk(int level, Action levelChunkAnimationComplete = null) 
    {
        yield return StartCoroutine(barHandler.LevelCompleteAnim(giant, level));

        BeginNextLevelFlash();

        if(levelChunkAnimationComplete != null)
        {
            levelChunkAnimationComplete();
        }
    }

    public void AnimateShardBurst(Giants giant, Action callback) {
        shardHandler.AnimateBurst(giant, callback);
    }

    /// <summary>
    /// Clicks are accepted only when fully shown and not moving.
    /// </summary>
    public bool CanClick() {
        return !isHidden && tweenDir == TweenDirection.None;
    }

    void Start()
    {
        dm = ServiceLocator.Get<DataManager>();

        // The tween starts then reverses so the bar begins by sliding to its hidden offset;
        // FinishTween then marks it hidden.
        Vector3 hideAmount = new Vector3(0, barHandler.GetComponent<RectTransform>().rect.height);
        tween = TweenPosition.Begin(barHandler.gameObject, TWEEN_TIME, hideAmount);
        tween.method = UITweener.Method.EaseInOut;
        tween.AddOnFinished(FinishTween);
        tween.PlayReverse();
    }

    void TweenUpDelay()
    {
        delayCoroutine = StartCoroutine(TweenUpCoroutine());
    }

    IEnumerator TweenUpCoroutine()
    {
        // The giant may be cleared during the wait, so it is checked again.
        yield return new WaitForSeconds(TWEEN_UP_DELAY);

        if (giant != null)
        {
            TweenUp();
        }
    }

    void TweenUp()
    {
        if (isHidden && tweenDir == TweenDirection.None)
        {
            if (delayCoroutine != null)
            {
                StopCoroutine(delayCoroutine);
                delayCoroutine = null;
            }

            // With 3 levels done, levelsCompleted is 2; on a fresh completion chunks 0 to 1 are
            // lit and the animation lights chunk 2.
            int adjustedLevelsCompleted = 0;

            if (newLevelComplete)
            {
                newLevelComplete = false;

                // Subtract one more because the animation will play that increment
                adjustedLevelsCompleted = -1;
            }

            barHandler.SetCompletedUntil(giant, levelsCompleted + adjustedLevelsCompleted);
            tweenDir = TweenDirection.Up;
            tween.PlayForward();
        }
    }

    void TweenDown()
    {
        if (!isHidden || (isHidden && tweenDir != TweenDirection.None))
        {
            if (delayCoroutine != null)
            {
                StopCoroutine(delayCoroutine);
                delayCoroutine = null;
            }
            tweenDir = TweenDirection.Down;
            // Cleared so FinishTween's toggle ends with isHidden true.
            isHidden = false;
            tween.PlayReverse();
        }
    }

    void FinishTween()
    {
        // Each finished tween flips hidden state, so it must finish exactly once per slide.
        isHidden = !isHidden;
        tweenDir = TweenDirection.None;
        // were hidden now, so take a moment to disable all icons
        if (isHidden)
        {
            barHandler.Disable();
            // if we still have a giant, restart the tween up
            if (giant != null)
            {
                TweenUpDelay();
            }
        }
        else if (doneTweeningUp != null) 
        {
            doneTweeningUp();
        } 
        else 
        {
            BeginNextLevelFlash();
        }
    }

    private void BeginNextLevelFlash()
    {
        bool previousComplete = true;
        // Curiosity needs no prior giant; others need the giant before them in enum order
        // complete.
        if (giant != Giants.Curiosity)
        {
            previousComplete = dm.IsGiantComplete(giant.Value - 1);
        }

        // levelsCompleted+1 past the last chunk is ignored by SetNextLevel too.
        if (previousComplete && levelsCompleted < barHandler.giantChunks[(int)giant].chunks.Length)
        {
            barHandler.SetNextLevel(giant, levelsCompleted + 1);
        }
    }
}
