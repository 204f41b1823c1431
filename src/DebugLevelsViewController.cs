/*
 * Debug screen that lists the dev levels and every giant's levels as cells. The user can play any
 * level, cycle each level's completion rate and save the edited rates back to DataManager.
 * OnViewCreate builds the table from DataManager's level map and records each giant's cells in
 * selectionCellMap in level order. SaveChanges relies on that order to map cell index to level
 * index. The StateData passed in carries the last played level's name and percentage:
 * HandlePlayLevelEvent's callback writes it, and OnViewCreate shows it in infoLabel and then
 * resets it to -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DebugLevelsViewController : SceneMonobehaviour
{
    /// <summary>
    /// Holds three label/percentage pairs, which OnViewCreate fills from every rate except the
    /// first.
    /// </summary>
    private const string FORMAT_LEGEND_TEXT = "Completion Rates\n\n{0}: {1}\n{2}: {3}\n{4}: {5}";

    [SerializeField]
    private Transform levelsTable;

    [SerializeField]
    private GameObject cellPrefab;

    [SerializeField]
    private GameObject headerPrefab;

    [SerializeField]
    private GiantData giantDataToUse;

    [SerializeField]
    private Text infoLabel;

    [SerializeField]
    private Text legendLabel;

    [SerializeField]
    private string[] devLevels;

    /// <summary>
    /// Parallel with CompletionRates: the text at an index names the tier whose threshold sits at
    /// the same index.
    /// </summary>
    private readonly string[] CompletionRateTexts = new string[] { "Incomplete", "None", "Partial", "Full" };
    /// <summary>
    /// Index 0 stores -1 for incomplete, and each later entry is a tier threshold.
    /// GetCompletionRateIndex counts how many thresholds from index 1 a percentage reaches, so the
    /// thresholds must ascend for the count to match the text.
    /// </summary>
    private readonly float[] CompletionRates = new float[] { -1, GiantsConstants.TIER_PERCENTAGE_QUALIFIER[0], GiantsConstants.TIER_PERCENTAGE_QUALIFIER[1], GiantsConstants.TIER_PERCENTAGE_QUALIFIER[2] };

    private Dictionary<string, LevelData> levelNameMap = new Dictionary<string, LevelData>();
    private Dictionary<Giants, LevelSelectionCell[]> selectionCellMap = new Dictionary<Giants, LevelSelectionCell[]>();

    private Canvas canvas;
    private StateData state;

    private void Awake()
    {
        canvas = GetComponentInChildren<Canvas>();
        canvas.enabled = false;
    }

    public override void OnViewCreate(object data)
    {
        base.OnViewCreate(data);

        // Without a DataManager the view builds nothing and leaves the labels as they are.
        if (!ServiceLocator.Has<DataManager>())
        {
            return;
        }

        // Precondition: data is a StateData; the next line reads it without a null check.
        state = data as StateData;
        if (state.completionPercentage >= 0)
        {
            infoLabel.text = string.Format("Finished Level {0} with percentage: {1}", state.levelName, state.completionPercentage);
            // Resetting to -1 makes the message show only after a later play writes a non-negative
            // value.
            state.completionPercentage = -1;
        }

        AddHeader("Dev Levels");
        for(int i = 0; i < devLevels.Length; ++i)
        {
            // Dev levels get no rate-change handler and are not put in selectionCellMap, so reset,
            // complete and save never touch them.
            LevelSelectionCell cell = AddCell(devLevels[i], HandlePlayLevelEvent, null);
            cell.CompletionRateText = "N/A";
        }

        DataManager dataManager = ServiceLocator.Get<DataManager>();
        Dictionary<Giants, LevelData[]> giantsLevelMap = dataManager.GetLevelMap();
        foreach (KeyValuePair<Giants, LevelData[]> entry in giantsLevelMap)
        {
            LevelData[] levelsArray = entry.Value;
            LevelSelectionCell[] cellArray = new LevelSelectionCell[levelsArray.Length];

            // Cell i in this array corresponds to level index i of this giant when SaveChanges
            // writes rates back.
            selectionCellMap[entry.Key] = cellArray;

            AddHeader(entry.Key.ToString() + " Levels");
            for (int i = 0; i < levelsArray.Length; ++i)
            {
                LevelData level = levelsArray[i];
                string name = level.name;

                LevelSelectionCell cell = AddCell(name, HandlePlayLevelEvent, HandleCompletionRateChangeEvent);
                cellArray[i] = cell;
                levelNameMap[name] = level;

                SetCompletionRate(cell, dataManager.GetLevelCompletionPercentage(level));
            }
        }

        // Skips the Incomplete entry. With four rates this gives three pairs: "None" with its
        // threshold formatted as a percentage, then "Partial" and "Full" likewise, filling the six
        // placeholders.
        int arrayLength = CompletionRateTexts.Length - 1;
        object[] completionText = new object[arrayLength * 2];
        for (int i = 0; i < arrayLength; ++i)
        {
            completionText[i * 2] = CompletionRateTexts[i + 1];
            completionText[i * 2 + 1] = CompletionRates[i + 1].ToString("P");
        }
        legendLabel.text = string.Format(FORMAT_LEGEND_TEXT, completionText);
    }

    public override IEnumerator OnViewDisplay()
    {
        // The canvas stays hidden from Awake until the view is actually displayed.
        canvas.enabled = true;
        yield return null;
    }

    public void ResetLevels()
    {
        foreach(KeyValuePair<Giants, LevelSelectionCell[]> entry in selectionCellMap)
        {
            LevelSelectionCell[] levelArray = entry.Value;
            for(int i = 0; i < levelArray.Length; ++i)
            {
                SetCompletionRate(levelArray[i], -1);
            }
        }
    }

    /// <summary>
    /// Only changes the cells; nothing reaches DataManager until SaveChanges. A negative percentage
    /// gives each level its own random value in [0, 1], and each giant's last level is set to -1.
    /// </summary>
    public void CompleteAllButLastLevel(float percentage)
    {
        foreach(KeyValuePair<Giants, LevelSelectionCell[]> entry in selectionCellMap)
        {
            LevelSelectionCell[] levelArray = entry.Value;
            for(int i = 0; i < levelArray.Length; ++i)
            {
                float newPercentage = -1;
                if(i < levelArray.Length - 1)
                {
                    newPercentage = percentage < 0 ? UnityEngine.Random.Range(0.0f, 1.0f) : percentage;
                }

                SetCompletionRate(levelArray[i], newPercentage);
            }
        }
    }

    /// <summary>
    /// Only Hope's final level stays incomplete, through indexOffset -1; every other giant has all
    /// levels set. With five Hope levels, indices 0 to 3 get a value and index 4 gets -1.
    /// </summary>
    public void CompleteAllButLastGiant(float percentage)
    {

        foreach(KeyValuePair<Giants, LevelSelectionCell[]> entry in selectionCellMap)
        {
            LevelSelectionCell[] levelArray = entry.Value;
            int indexOffset = 0;

            if(entry.Key == Giants.Hope)
            {
                indexOffset = -1;
            }

            for(int i = 0; i < levelArray.Length; ++i)
            {
                float newPercentage = -1;
                if((i < levelArray.Length + indexOffset))
                {
                    newPercentage = percentage < 0 ? UnityEngine.Random.Range(0.0f, 1.0f) : percentage;
                }
                SetCompletionRate(levelArray[i], newPercentage);
            }
        }
    }

    /// <summary>
    /// Writes each cell's stored rate to the giant's level at the same index, then leaves the
    /// screen.
    /// </summary>
    public void SaveChanges()
    {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        foreach(KeyValuePair<Giants, LevelSelectionCell[]> entry in selectionCellMap)
        {
            LevelSelectionCell[] levelArray = entry.Value;
            for (int i = 0; i < levelArray.Length; ++i)
            {
                dataManager.SetLevelComplete(entry.Key, i, levelArray[i].completionRate);
            }
        }
        GoBack();
    }

    public void GoBack()
    {
        ServiceLocator.Get<GiantsNavigationSceneManager>().PopScene("Loading", null);
    }

    private void HandleCompletionRateChangeEvent(LevelSelectionCell cell)
    {
        int completionRateIndex = GetCompletionRateIndex(cell.completionRate);
        // Cycles Incomplete, None, Partial, Full and back to Incomplete; wrapping to index 0
        // stores -1.
        completionRateIndex = (completionRateIndex + 1) % CompletionRates.Length;

        SetCompletionRate(cell, CompletionRates[completionRateIndex]);
    }

    private void HandlePlayLevelEvent(LevelSelectionCell selectedCell)
    {
        string levelName = selectedCell.LabelText;

        // The callback writes into the StateData this view was created with, so the next
        // OnViewCreate can show the result.
        LevelViewController.Data controllerData = new LevelViewController.Data((float levelCompletionPercentage) =>
        {
            state.levelName = levelName;
            state.completionPercentage = levelCompletionPercentage;
        }, giantDataToUse);
        ServiceLocator.Get<GiantsNavigationSceneManager>().PushScene(levelName, "Loading", controllerData, null);
    }

    private void SetCompletionRate(LevelSelectionCell cell, float percentage)
    {
        int completionRateIndex = GetCompletionRateIndex(percentage);
        cell.CompletionRateText = CompletionRateTexts[completionRateIndex];
        // Stores the given value rather than the tier threshold, so random or saved percentages
        // keep their exact value while the label shows only the tier.
        cell.completionRate = percentage;
    }

    private void AddHeader(string headerText)
    {
        GameObject headerObj = UnitySceneUtility.InstantiatePrefab(headerPrefab, levelsTable, Vector3.zero);
        LevelSelectionHeader header = headerObj.GetComponent<LevelSelectionHeader>();
        header.HeaderText = headerText;
    }

    private LevelSelectionCell AddCell(string levelText, LevelSelectionCell.CellDelegate playLevelCallback, LevelSelectionCell.CellDelegate rateChangeCallback)
    {
        GameObject cellObj = UnitySceneUtility.InstantiatePrefab(cellPrefab, levelsTable, Vector3.zero);
        LevelSelectionCell cell = cellObj.GetComponent<LevelSelectionCell>();
        cell.LabelText = levelText;
        cell.OnPlayLevelEvent += playLevelCallback;
        // A null callback leaves the event without a handler, so a dev-level cell's rate button
        // does nothing.
        cell.OnCompletionRateChangeEvent += rateChangeCallback;
        return cell;
    }

    private int GetCompletionRateIndex(float percentage)
    {
        // Counts the thresholds reached. With thresholds a < b < c, a value between b and c gives
        // 2 ("Partial"), and any value below a gives 0.
        int index = 0;
        for (int i = 1; i < CompletionRates.Length; ++i)
        {
            if (percentage >= CompletionRates[i])
            {
                index++;
            }
        }
        return index;
    }

    public class StateData
    {
        public string levelName;
        /// <summary>
        /// -1 means there is no result to show.
        /// </summary>
        public float completionPercentage = -1;
    }
}
