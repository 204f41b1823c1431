/*
 * SoundPlayer keeps a pool of AudioSource components on its own GameObject. Initialize fills a
 * free queue, and PlayImmediately moves a source from that queue into the playing list, adding a
 * new component when the queue is empty. Update, Stop, StopAndFade and ClearPausedAudio return
 * sources to the queue with their clip cleared. Playing sources are found by clip name, taking the
 * first match. Every volume passes through a power curve set by masteredRange. Initialize must run
 * before Play, Pause, Resume or the Mute setter, since they use the collections it creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This class does not handle any inputs in play mode by itself
// however, it can accept external input
public class SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Each value is used as the exponent in GetAdjustedVolume. For example, EightyDecibles = 6
    /// turns an apparent volume of 0.5 into 0.5^6 = 0.015625.
    /// </summary>
    private enum DynamicRange{
        FiftyDecibles = 3,
        SixtyDecibles = 4,
        SeventyDecibles = 5, 
        EightyDecibles = 6,
        NinetyDecibles = 7,
        HundredDecibles = 8
    };

    // ------------------- Member Variables -------------------

    // Class variables
    [SerializeField]
    private DynamicRange masteredRange = DynamicRange.EightyDecibles;


    // Cached references
    private List<AudioSource> playingAudioSources;
    /// <summary>
    /// Sources waiting for reuse. Those returned after playing have had their clip set to null.
    /// </summary>
    private Queue<AudioSource> freeAudioSources;

    // Scene variables
    [SerializeField]
    private int defaultAudioSourceCount;
    /// <summary>
    /// Read by PlayImmediately, so sources started later also get the current mute state.
    /// </summary>
    private bool mute;
    private bool isPaused;

    // ------------------- Properties -------------------

    #region Properties

    public bool Mute
    {
        get{
            return mute;
        }

        // Only sources already playing are changed here. Sources started later take the flag in
        // PlayImmediately.
        set
        {
            mute = value;
            foreach(AudioSource source in playingAudioSources)
            {
                source.mute = mute;
            }
        }
    }

    public bool IsPaused
    {
        get
        {
            return isPaused;
        }

        // Only the no-argument Pause and Resume change this. Pausing a single clip leaves it as it
        // is.
        private set
        {
            isPaused = value;
        }
    }

    #endregion

	// ------------------- Unity Methods   -------------------
    #region Unity Methods

    /// <summary>
    /// Initailizes lists and queues so that the members are populated at runtime.
    /// </summary>
    public void Initialize()
    {
        // defaultAudioSourceCount sets both the starting capacity and how many sources are created
        // up front. With 0, the pool starts empty and grows on the first play.
        playingAudioSources = new List<AudioSource>(defaultAudioSourceCount);
        freeAudioSources = new Queue<AudioSource>(defaultAudioSourceCount);
        for(int i = 0; i < defaultAudioSourceCount; i++)
        {
            freeAudioSources.Enqueue(gameObject.AddComponent<AudioSource>());
        }
    }

    // Runs free sources
    // Has to be populated by the initialize
    private void Update()
    {
        // Nothing is recycled until Initialize has created the list.
        if (playingAudioSources != null){
            for (int i = 0; i < playingAudioSources.Count; i++)
            {
                AudioSource source = playingAudioSources[i];

                // Playback position in seconds: timeSamples divided by the clip's sample rate. A
                // source paused partway through has a non-zero position, so it stays in the
                // playing list.
                float currentTimePlaying = ((float)source.timeSamples / source.clip.frequency);
                if (Mathf.Approximately(currentTimePlaying, 0f) && (!source.isPlaying))
                {
                    source.clip = null;
                    playingAudioSources.Remove(source);
                    freeAudioSources.Enqueue(source);
                    // Remove shifts later entries down by one. Stepping i back keeps the next
                    // source from being skipped.
                    i--;
                }
            }
        }
    }

    #endregion


	// ------------------- Play Methods    -------------------
    #region Public Play Methods

    public void Play(string clipName, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {
        // For the first pass, the actual audioSource will not be needed as there is no need to callback later.
        AudioClip clip = LoadAudioClip(clipName);
        if (clip != null)
        {
            Play(clip, loop, delay, relativeVolume, playbackSpeed);
        }
        else
        {
            DebugUtils.LogWarning("The audio clip: " + clipName + " does not exist.", 1);
        }
    }

    public void Play(AudioClip clipToPlay, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {

        // A delay of zero or less plays in this frame. A positive delay waits in a coroutine.
        if (delay > 0)
        {
            StartCoroutine(PlayDelay(clipToPlay, loop, delay, relativeVolume, playbackSpeed));
        }
        else
        {
            PlayImmediately(clipToPlay, loop, relativeVolume, playbackSpeed);
        }
    }

    public void PlayAndFade(string clipName, float fadeDuration, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {
        AudioClip clip = LoadAudioClip(clipName);
        if (clip != null)
        {
            PlayAndFade(clip, fadeDuration, loop, delay, relativeVolume, playbackSpeed);
        }
        else
        {
            DebugUtils.LogWarning("The audio clip: " + clipName + " does not exist.", 1);
        }
    }

    public void PlayAndFade(AudioClip clipToPlay, float fadeDuration, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {
        if (delay > 0)
        {
            StartCoroutine(PlayDelayAndFade(clipToPlay, fadeDuration, loop, delay, relativeVolume, playbackSpeed));
        }
        else
        {
            // Starts at apparent volume 0 and rises to relativeVolume over fadeDuration.
            AudioSource source = PlayImmediately(clipToPlay, loop, 0, playbackSpeed);
            StartCoroutine(Fade(source, fadeDuration, relativeVolume));
        }
    }

    public void Stop(AudioClip clipToStop, bool shouldFade = false, float fadeOutTime = 0)
    {
        // Only the first playing source whose clip has this name is affected.
        Stop(clipToStop.name, shouldFade, fadeOutTime);
    }
    public void Stop(string clipName, bool shouldFade = false, float fadeOutTime = 0)
    {
        if (shouldFade)
        {
            StopAndFade(clipName, fadeOutTime);
            return;
        }
        // The source is stopped, its clip cleared, and it goes back to the free queue at once.
        AudioSource source = GetAudioSource(clipName);
        if (source != null)
        {
            source.Stop();
            source.clip = null;
            playingAudioSources.Remove(source);
            freeAudioSources.Enqueue(source);
        }
    }

    public void StopAndFade(AudioClip clipToStop, float fadeOutDuration)
    {
        StopAndFade(clipToStop.name, fadeOutDuration);
    }
    public void StopAndFade(string clipName, float fadeOutDuration)
    {
        AudioSource source = GetAudioSource(clipName);
        if (source != null)
        {
            // Fades to apparent volume 0. The source is recycled only in the completion callback,
            // so it stays in the playing list during the fade.
            StartCoroutine(
                Fade(source, fadeOutDuration, 0, delegate
                {
                    source.Stop();
                    source.clip = null;
                    playingAudioSources.Remove(source);
                    freeAudioSources.Enqueue(source);
                }));
        }
    }

    // Depending on the settings added, a user must actually play an AudioSource.
    private AudioSource PlayImmediately(AudioClip clipToPlay, bool loop = false, float relativeVolume = 1, float playbackSpeed = 1)
    {
        AudioSource playbackSource = null;
        // The pool grows on demand. Sources are never removed from the GameObject, only reused.
        if (freeAudioSources.Count == 0)
        {
            freeAudioSources.Enqueue(gameObject.AddComponent<AudioSource>());
        }
        playbackSource = freeAudioSources.Dequeue();
        // The volume and settings are applied before Play so the first audible frame is already
        // correct.
        SetVolume(playbackSource, relativeVolume);
        playbackSource.clip = clipToPlay;
        playbackSource.loop = loop;
        playbackSource.pitch = playbackSpeed;
        playbackSource.mute = mute;
        playbackSource.Play();

        playingAudioSources.Add(playbackSource);

        return playbackSource;
    }

    private IEnumerator PlayDelay(AudioClip clipToPlay, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {
        // WaitForSeconds uses scaled time, so the delay follows Time.timeScale.
        yield return new WaitForSeconds(delay);

        PlayImmediately(clipToPlay, loop, relativeVolume, playbackSpeed);
    }

    private IEnumerator PlayDelayAndFade(AudioClip clipToPlay, float fadeDuration, bool loop = false, float delay = 0, float relativeVolume = 1, float playbackSpeed = 1)
    {
        yield return new WaitForSeconds(delay);
        AudioSource source = PlayImmediately(clipToPlay, loop, 0, playbackSpeed);
        StartCoroutine(Fade(source, fadeDuration, relativeVolume));
    }

    #endregion

    #region Fade Coroutines

    public void Fade(AudioClip clipToFade, float duration, float startVolume, float endVolume, System.Action callback = null)
    {
        Fade(clipToFade.name, duration, startVolume, endVolume, callback);
    }

    public void Fade(string clipName, float duration, float startVolume, float endVolume, System.Action callback = null)
    {
        AudioSource source = GetAudioSource(clipName);
        if (source != null)
        {
            // The start volume is applied at once, and the coroutine fades from there to
            // endVolume.
            SetVolume(source, startVolume);
            StartCoroutine(Fade(source, duration, endVolume, callback));
        }
    }

    private IEnumerator Fade(AudioSource source, float duration, float endVolume, System.Action callback = null)
    {
        float elapsed = 0;
        float beginningVolume = source.volume;
        // If duration is zero or less, the loop is skipped and the end volume is set directly. For
        // example, with duration 2 and a frame of 0.5 seconds, t is 0.25 after the first frame.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // The interpolation runs between raw source volumes, because beginningVolume was
            // already adjusted. The fade is therefore linear in raw volume, not in apparent
            // volume. Lerp clamps t, so overshooting on the last frame does no harm.
            source.volume = Mathf.Lerp(beginningVolume, GetAdjustedVolume(endVolume), elapsed/duration);
            yield return new WaitForEndOfFrame();
        }

        // Sets the exact end volume in case the last frame stopped short.
        SetVolume(source, endVolume);

        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region Public Control Methods

    public void Pause()
    {
        isPaused = true;
        // Paused sources stay in the playing list. Update skips them because their position is
        // non-zero.
        foreach(AudioSource source in playingAudioSources)
        {
            source.Pause();
        }
    }

    public void Resume()
    {
        isPaused = false;
        // Play resumes a paused source from its position. It also restarts any listed source that
        // was not paused.
        foreach (AudioSource source in playingAudioSources)
        {
            source.Play();
        }
    }

    public void Pause(AudioClip audioClip)
    {
        Pause(audioClip.name);
    }
    
    /// <summary>
    /// Pauses one source without touching IsPaused.
    /// </summary>
    public void Pause(string audioClipName)
    {
        AudioSource findSource = GetAudioSource(audioClipName);
        if (findSource != null)
        {
            findSource.Pause();
        }
    }
    
    public void Resume(AudioClip audioClip)
    {
        Resume(audioClip.name);
    }
    
    public void Resume(string audioClipName)
    {
        AudioSource findSource = GetAudioSource(audioClipName);
        if (findSource != null)
        {
            findSource.Play();
        }
    }

    // This should be run as needed. This should be only be needed if pausing and resuming audio such as in the pause menu.
    // When a sound is playing, it will not be collected
    public void ClearPausedAudio()
    {
        // Every listed source that is not playing, including paused ones, is stopped and returned
        // to the pool. Stepping i back compensates for Remove shifting the list, as in Update.
        for (int i = 0; i < playingAudioSources.Count; i++)
        {
            AudioSource source = playingAudioSources[i];

            if (!source.isPlaying)
            {
                source.Stop();
                source.clip = null;
                playingAudioSources.Remove(source);
                freeAudioSources.Enqueue(source);
                i--;
            }
        }
    }

    #endregion


    #region Utility Methods

    private void SetVolume(AudioSource source, float desiredApparentVolume)
    {
        source.volume = GetAdjustedVolume(desiredApparentVolume);
    }

    private float GetAdjustedVolume(float apparentVolume)
    {
        // Maps the apparent volume onto a power curve whose exponent is given by the mastered dynamic range.
        int range = (int) masteredRange;
        // An input of 1 stays 1 and 0 stays 0. For example, 0.5 with HundredDecibles (8) gives
        // 0.00390625.
        return Mathf.Pow(apparentVolume, range);
    }

    public bool IsPlaying(AudioClip searchClip)
    {
        return IsPlaying(searchClip.name);
    }

    public bool IsPlaying(string clipName)
    {
        AudioSource findSource = GetAudioSource(clipName);
        return ((findSource != null) && (findSource.isPlaying));
    }

    // This method may be easily run in a coroutine using the generic type version, T.
    // However, loading an audio clip, even of one that is used often, is not slow inherently
    // but speed would depend on how the asset bundles were extracted and managed.
    public AudioClip LoadAudioClip(string clipName)
    {
        // Resources.Load returns null if no AudioClip is at that path under a Resources folder.
        // The Play and PlayAndFade overloads then log a warning.
        return Resources.Load<AudioClip>(clipName);
    }

    private AudioSource GetAudioSource(AudioClip clip)
    {
        // Matches by name, so a different clip with the same name also matches.
        return playingAudioSources.Find(audioSource => audioSource.clip.name == clip.name);
    }
    private AudioSource GetAudioSource(string clipName)
    {
        return playingAudioSources.Find(audioSource => audioSource.clip.name == clipName);
    }

    #endregion
}
