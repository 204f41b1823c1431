/*
 * Village location with a fixed sky ramp; its first-display dialogue is offered until DataManager
 * reports that dialogue's flag set, and without DataManager the base check alone decides.
 */
using UnityEngine;

public class VillageController : LocationController
{
    [SerializeField]
    private Texture2D skyRamp;

    public override Texture2D SkyRamp
    {
        get { return skyRamp; }
    }

    public override bool HasDialogueData
    {
        get
        {
            if (ServiceLocator.Has<DataManager>())
            {
                DataManager dm = ServiceLocator.Get<DataManager>();
                return base.HasDialogueData && !dm.CheckDialogueFlag(FirstDisplayDialogue.dialogueFlag);
            }

            return base.HasDialogueData;
        }
    }
}
