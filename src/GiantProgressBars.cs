/*
 * Drives per-giant progress bars built from animated chunks. giants holds one layout object per
 * giant and giantChunks one chunk list per giant, both indexed by the giant's enum value.
 * SetCompletedUntil shows a giant's layout and sets each chunk on or off, SetNextLevel flashes one
 * chunk, LevelCompleteAnim plays the activation on one chunk and waits for its event, and Disable
 * hides every layout. Each method that takes a giant returns at once when it is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GiantProgressBarChunks
{
    public MecanimController[] chunks;
}

public class GiantProgressBars : MonoBehaviour
{
    public const string TRIGGER_OFF = "Chunk_Off";
    public const string TRIGGER_ON = "Chunk_On";
    public const string TRIGGER_NEXT = "Flashing";
    public const string TRIGGER_COMPLETED = "Activating";
    public const string EVENT_ACTIVATE_COMPLETE = "ActivationComplete";

    public GameObject[] giants;

    public GiantProgressBarChunks[] giantChunks;

    public void Start()
    {
        DataManager dm = ServiceLocator.Get<DataManager>();
        if (dm == null)
        {
            uConsole.LogError("DM is null in GiantProgressBars::Start");
            return;
        }
    }

    public void Disable()
    {
        for (int i = 0; i < giants.Length; i++)
        {
            giants[i].SetActive(false);
        }
    }

    public void SetCompletedUntil(Giants? giant, int level)
    {
        if (giant == null)
        {
            return;
        }

        GiantProgressBarChunks chunks = giantChunks[(int)giant];
        // enable the layout for this giant
        giants[(int)giant].SetActive(true);
        for (int i = 0; i < chunks.chunks.Length; i++)
        {
            string state = TRIGGER_OFF;
            // Chunks up to and including level turn on: level 2 gives chunks 0, 1 and 2 on and the
            // rest off, and level -1 turns every chunk off.
            if (i <= level)
            {
                state = TRIGGER_ON;
            }
            chunks.chunks[i].Trigger(state);
        }
    }

    public void SetNextLevel(Giants? giant, int level)
    {
        if (giant == null)
        {
            return;
        }
        
        GiantProgressBarChunks chunks = giantChunks[(int)giant];
        // Out-of-range levels are ignored; for example, a level equal to the chunk count after the
        // last chunk is done flashes nothing.
        if (level >= 0 && level < chunks.chunks.Length)
        {
            chunks.chunks[level].Trigger(TRIGGER_NEXT);
        }
    }

    public IEnumerator LevelCompleteAnim(Giants? giant, int level)
    {
        if (giant == null)
        {
            yield break;
        }

        bool animationComplete = false;
        // The one-shot listener is registered before the trigger, so the completion event sets the
        // flag; the loop below then polls once per frame until it is set.
        giantChunks[(int) giant].chunks[level].RegisterOneShot(EVENT_ACTIVATE_COMPLETE, () =>
        {
            animationComplete = true;
        });

        giantChunks[(int)giant].chunks[level].Trigger(TRIGGER_COMPLETED);

        while (!animationComplete)
        {
            yield return new WaitForEndOfFrame();
        }

    }
}
