/*
 * Builds a narrative reward from a parsed dictionary: it reads a giant code, a dialogue file name
 * and a conversation node, then creates one DialogueData for that file and node in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NarrativeRewardData : RewardData
{
    // JSON data layout
    private const string GIANT_KEY = "giant";
    private const string FILE_KEY = "narrativeFile";
    private const string CONVO_NODE_KEY = "conversationNode";

    private Giants associatedGiant;
	private DialogueData dialogueDataObject;
	private string dialogueFileName = string.Empty;
    private string conversationNode = string.Empty;

	public override RewardType DataRewardType
	{
		get
		{
			return RewardType.Narrative;
		}
	}

    public Giants AssociatedGiant
    {
        get
        {
            return this.associatedGiant;
        }
    }

    public string DialogueFileName
    {
        get
        {
            return this.dialogueFileName;
        }
    }

    public string ConversationNode
    {
        get
        {
            return this.conversationNode;
        }
    }

	public DialogueData DialogueDataObject
	{
		get
		{
			return this.dialogueDataObject;
		}
	}

    public NarrativeRewardData(Dictionary<string, object> data) : base(data)
    {
        string giantString = DictUtils.AssertValueForKey<string>(data, NarrativeRewardData.GIANT_KEY);
        // The code is matched against GiantCodes ignoring case, then cast to Giants by position,
        // so "JOY" gives index 1 and Giants value 1; a string matching no code makes Enum.Parse
        // throw.
        this.associatedGiant = (Giants)(int)Enum.Parse(typeof(GiantCodes), giantString, true);

        this.dialogueFileName = DictUtils.AssertValueForKey<string>(data, FILE_KEY);
        this.conversationNode = DictUtils.AssertValueForKey<string>(data, CONVO_NODE_KEY);

		// Set up dialogue object
		this.dialogueDataObject = new DialogueData(this.dialogueFileName, this.conversationNode, null);
    }

    /// <summary>
    /// Member order must match Giants, because the parsed code is converted to Giants by its index.
    /// </summary>
    private enum GiantCodes
    {
        cur,
        joy,
        ang,
        anx,
        hop
    }
}
