/*
 * Test dialogue view that types each line into a UI Text one character at a time. A continue
 * action either finishes the typing at once or moves the conversation on. textPrintCoroutine works
 * as the shared flag: a non-null handle means typing is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

#pragma warning disable 108

public class TestDialogueContext : AbstractDialogueContext {

	[UnityEngine.SerializeField]
	private List<DialogueOption> optionsList;
	[UnityEngine.SerializeField]
	private Text dialogueTextElement;

	private DialogueLine dialogueLine;
	private UnityEngine.Coroutine textPrintCoroutine;
	
	/// <summary>
	/// A wait shorter than a frame still lasts until the next frame, so in practice at most one
	/// letter appears per frame.
	/// </summary>
	[UnityEngine.SerializeField]
	private float letterPause = .001f;

	public override string Title
	{
		get
		{
			return this.gameObject.name;
		}
	}

	private void Awake(){
	}

	public override void NewConversationNode(ConversationNode conversationNode){
		UnityEngine.Debug.Log("New conversation node loading: " + conversationNode.Title);
	}

	public override void DisplayDialogue(DialogueLine line){
		dialogueLine = line;
		// The speaker prefix is written first, and the coroutine then adds letters after it.
		dialogueTextElement.text = line.SpeakerName + ": ";
		textPrintCoroutine = StartCoroutine(DisplayTextCoroutine(line.Line));
		// An empty line is typed out inside StartCoroutine, which clears the handle before it is
		// set, so it is cleared again here.
		if(string.IsNullOrEmpty(line.Line))
		{
			textPrintCoroutine = null;
		}
	}

	public override void InitializeContext(Object initializationData)
	{
		base.InitializeContext(initializationData);
		this.gameObject.SetActive(true);
	}

	public void ContinueDialogue()
	{
		// With no typing running, the press moves the conversation on; otherwise it stops typing,
		// shows the full line and reports that display is over, so the next press moves on.
		if(textPrintCoroutine == null)
		{
			CallOnContinuePressed();
		}
		else
		{
			StopCoroutine(textPrintCoroutine);
			textPrintCoroutine = null;
			dialogueTextElement.text = string.Format ("{0}: {1}", dialogueLine.SpeakerName, dialogueLine.Line);
			CallDialogueDisplayOver();
		}
	}

	public override bool SupportsImages()
	{
		return false;
	}

	public override int OptionsDisplayCount()
	{
		return optionsList.Count;
	}

	protected override IEnumerator CloseContextCoroutine(Action contextClosed = null)
	{
		if(contextClosed != null)
		{
			contextClosed();
		}
		yield break;
	}

	private IEnumerator DisplayTextCoroutine(string textToPrint)
	{
		// Each character is added to the text already shown, so the speaker prefix set in
		// DisplayDialogue stays in front.
		foreach(var letter in textToPrint.ToCharArray())
		{
			dialogueTextElement.text += letter;
			
			yield return new UnityEngine.WaitForSeconds(letterPause);
		}

		
		CallDialogueDisplayOver();
		textPrintCoroutine = null;
	}
}
