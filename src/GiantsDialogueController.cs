using System.Collections.Generic;

/// <summary>
/// The game's conversations, played as DialogueController plays them.
/// </summary>
public class GiantsDialogueController : DialogueController
{
    public GiantsDialogueController(List<object> conversation, AbstractDialogueContext context) : base(conversation, context)
    {
    }
}
