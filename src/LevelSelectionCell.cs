/*
 * List row for one level. It holds a name label, a completion-rate label and the raw rate, and
 * passes itself to OnPlayLevelEvent or OnCompletionRateChangeEvent when its button handlers run.
 * Either event does nothing while no handler is attached.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class LevelSelectionCell : MonoBehaviour
{

    [SerializeField]
    private Text levelLabel;

    [SerializeField]
    private Text completionRateLabel;

    /// <summary>
    /// NonSerialized, so the value is never taken from the prefab and is set only at runtime by
    /// whoever fills the cell.
    /// </summary>
    [NonSerialized]
    public float completionRate;

    public delegate void CellDelegate(LevelSelectionCell selectedCell);
    public CellDelegate OnCompletionRateChangeEvent;
    public CellDelegate OnPlayLevelEvent;

    public string LabelText
    {
        get
        {
            return levelLabel.text;
        }

        set
        {
            levelLabel.text = value;
        }
    }

    public string CompletionRateText
    {
        get
        {
            return completionRateLabel.text;
        }

        set
        {
            completionRateLabel.text = value;
        }
    }

    void Start()
    {

    }

    public void HandlePlayButtonPressed()
    {
        if (OnPlayLevelEvent != null)
        {
            OnPlayLevelEvent(this);
        }
    }

    public void HandleCompletionRateButtonPressed()
    {
        if (OnCompletionRateChangeEvent != null)
        {
            OnCompletionRateChangeEvent(this);
        }
    }
}
