/*
 * Holds per-level settings: an optional pre-level dialogue assigned in the asset, and one
 * completion dialogue per LevelCompletionTier built at runtime. SetupLevelData must run before
 * PlayDialogueDataForTier, because the per-tier dialogues are only created there and are not
 * stored in the serialized asset.
 */
using UnityEngine;

public class LevelData : ScriptableObject 
{
    // Dialogue format for level completion narratives
    private const string LEVEL_DIALOGUE_FORMATTER = "Level{0}_{1}";

	public Giants giant;
	[SerializeField]
	private DialogueData preLevelNarrative;

    // Level narrative
    private LevelNarrativeInfo levelNarrative;

    public DialogueData PreLevelNarrative
    {
        get
        {
            return preLevelNarrative;
        }
    }

    public bool HasPreLevelNarrative
    {
        get 
		{
            // Counts only when the asset is assigned and names a non-empty data file path.
            return preLevelNarrative != null && !string.IsNullOrEmpty(preLevelNarrative.dataFilePath);
        }
    }

    // Init level data
    public void SetupLevelData(string giantDialogueNarrationFilePath, int giantLevelIndex)
    {
        // Calling this again replaces the earlier per-tier dialogues.
        levelNarrative = new LevelNarrativeInfo(giantDialogueNarrationFilePath, giantLevelIndex);
    }

    public void PlayDialogueDataForTier(LevelCompletionTier tier, System.Action dialogueOver)
    {
        DialogueData dataForTier = levelNarrative.GetDataForCompletion(tier);
		DialogueData.DialogueControllerSetupDelegate controllerSetup = (DialogueController controller) => 
		{
			// The caller's callback runs when the dialogue controller closes its context.
			controller.OnContextClose += dialogueOver;
		};

        if (controllerSetup != null)
        {
            dataForTier.SetupDialogue(GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas, controllerSetup, true);
        }
        else if (dialogueOver != null)
        {
            // We have nothing to return, just end the level immediatley
            dialogueOver();
        }
    }

    [System.Serializable]
    private class LevelNarrativeInfo
    {
        [SerializeField]
        private DialogueData[] completionDialogues;

        // Init info
        public LevelNarrativeInfo(string dialogueDataPath, int levelForDialogue)
        {
            // Tiers are treated as consecutive values from 0, so each slot's index equals its
            // tier's integer value, which GetDataForCompletion relies on.
            int tierCount = EnumUtils.GetLength<LevelCompletionTier>();
            completionDialogues = new DialogueData[tierCount];

            for (int i = 0; i < tierCount; i++)
            {
                LevelCompletionTier tier = (LevelCompletionTier)i;
                this.completionDialogues[i] = new DialogueData(dialogueDataPath, string.Format(LEVEL_DIALOGUE_FORMATTER, levelForDialogue, tier), null);
            }
        }

        public DialogueData GetDataForCompletion(LevelCompletionTier completionTier)
        {
            return this.completionDialogues[(int)completionTier];
        }
    }
}
