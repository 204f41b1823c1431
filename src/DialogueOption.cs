using UnityEngine;

/// <summary>
/// An option button of TestDialogueContext.
/// </summary>
public class DialogueOption : MonoBehaviour
{
}
