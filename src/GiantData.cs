using UnityEngine;
using System;

/// <summary>
/// A giant's asset data: its levels, its narration file, the player's face and the colours and
/// music of its levels.
/// </summary>
public class GiantData : ScriptableObject
{
    /* NESTED TYPES */
    [Serializable]
    public class LevelMusic
    {
        public AudioClip audio;
        public float maxLevel = 1f;
    }

    /* SERIALIZED */
    public Giants giant;
    public LevelData[] levels;
    public string narrationDialogueFile;
    public Sprite giantPlayerFace;
    public Color giantAtmosphereColour = Color.white;
    public Color giantTextColour = Color.white;
    public LevelMusic giantLevelMusic;
    /* END SERIALIZED */

    /* PUBLIC - METHODS */
    /// <summary>
    /// Gives each level its completion narratives from the giant's narration file.
    /// </summary>
    public void Setup()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetupLevelData(narrationDialogueFile, i);
        }
    }
    /* END PUBLIC - METHODS */
}
