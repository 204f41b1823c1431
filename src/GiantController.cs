/*
 * Controls one giant's map location in a dormant or awake state: the state picks sky ramp and
 * scale, toggles serialized object groups and drives the animator. SetAwakened applies a state at
 * once and refreshes every group, while the ChangeToAwakenedState coroutine first blends the sky
 * over GIANT_AWAKEN_TIME seconds, then reveals awake objects and starts each asset's awaken
 * coroutine. DataManager supplies dialogue and completion state and SkyController the blend, both
 * through ServiceLocator.
 */
using UnityEngine;
using System.Collections;


public class GiantController : LocationController
{
    const string GIANT_ASLEEP_ANIMATION = "Asleep";
    const string GIANT_AWAKE_ANIMATION = "Awake";

    /* PRIVATE MEMBERS */
    static float GIANT_AWAKEN_TIME = 10;

    [SerializeField]
    private bool isAwakened;
    [SerializeField]
    private GameObject[] awakenedGameObjects;
    [SerializeField]
    private GameObject[] fullyAwakenedGameObjects;
    [SerializeField]
    private GameObject[] dormantGameObjects;
    [SerializeField]
    private AwakenableAsset[] giantAwkenableAssets;

    [SerializeField]
    private Texture2D dormantSkyRamp; // Ramp for this giant sleeping
    [SerializeField]
    private Texture2D awakenSkyRamp;   // Ramp for this giant awake

    [SerializeField]
    private GiantData giantData;
    [SerializeField]
    private MecanimController mecanimController;

    /// <summary>
    /// Replaces the base scale only while awake; dormant giants use the base value of 1.
    /// </summary>
    [SerializeField]
    private float awakenedScaleMultiplier = 1.25f;



    /*  PROPERTIES */
    public bool IsAwakened{ get { return isAwakened; } }
    public GiantData GiantData{ get { return giantData; } }

    public override Texture2D SkyRamp
    {
        get { return isAwakened ? awakenSkyRamp : dormantSkyRamp; }
    }

    public override float ScaleMultiplier
    {
        get
        {
            float scaleMulti = base.ScaleMultiplier;
            if (isAwakened)
                scaleMulti = awakenedScaleMultiplier;

            return scaleMulti;
        }
    }

    public override bool HasDialogueData
    {
        get
        {
            if (ServiceLocator.Has<DataManager>())
            {
                DataManager dm = ServiceLocator.Get<DataManager>();
                // Dialogue is offered only for the currently active giant, only if the base asset
                // check passes, and only until its dialogue flag is set.
                return dm.GetCurrentlyActiveGiant() == this.GiantData.giant && base.HasDialogueData && !dm.CheckDialogueFlag(FirstDisplayDialogue.dialogueFlag);
            }

            return base.HasDialogueData;
        }
    }

    /* MONOBEHAIVOR */
    void Start()
    {
    }

    // Triggered for toggling state after load
    public void SetAwakened( bool isAwakened )
    {
        // The flag is stored before the DataManager check, so SkyRamp and ScaleMultiplier follow
        // the new state even when the method returns early and the objects are left untouched.
        this.isAwakened = isAwakened;

        DataManager data = ServiceLocator.Get<DataManager>();
        if (data == null)
        {
            uConsole.LogWarning("SetAwakened DataManager is null");
            return;
        }

        if (giantAwkenableAssets != null)
        {
            for (int i = 0; i < this.giantAwkenableAssets.Length; i++)
            {
                // Each asset receives its array index along with the giant.
                this.giantAwkenableAssets[i].SetAssetAwakened(giantData.giant, i);
            }
        }

        if (awakenedGameObjects != null)
        {
            for (int i = 0; i < this.awakenedGameObjects.Length; i++)
            {
                this.awakenedGameObjects[i].SetActive(this.isAwakened);
            }
        }

        if (fullyAwakenedGameObjects != null)
        {
            // This group follows full completion from DataManager rather than isAwakened.
            bool isFullyAwakened = ServiceLocator.Get<DataManager>().IsGiantFullyComplete(giantData.giant);
            for (int i = 0; i < this.fullyAwakenedGameObjects.Length; i++)
            {
                this.fullyAwakenedGameObjects[i].SetActive(isFullyAwakened);
            }
        }

        if (dormantGameObjects != null)
        {
            for (int i = 0; i < this.dormantGameObjects.Length; i++)
            {
                this.dormantGameObjects[i].SetActive(!this.isAwakened);
            }
        }

        if (this.isAwakened)
        {
            mecanimController.Trigger(GIANT_AWAKE_ANIMATION);
        }
        else
        {
            mecanimController.Trigger(GIANT_ASLEEP_ANIMATION);
        }
    }

    public IEnumerator ChangeToAwakenedState()
    {
        isAwakened = true;
        mecanimController.Trigger(GIANT_AWAKE_ANIMATION);

        SkyController sky = ServiceLocator.Get<SkyController>();
        // The sky blends from the dormant to the awake ramp; t runs from 0 to 1 over
        // GIANT_AWAKEN_TIME seconds, e.g. 0.5 after five of the ten seconds.
        sky.SetRamps(dormantSkyRamp, awakenSkyRamp);

        float startTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad <= startTime + GIANT_AWAKEN_TIME)
        {
            float t = (Time.timeSinceLevelLoad - startTime) / GIANT_AWAKEN_TIME;

            sky.SetLerpStep(t);
            // Yields once per frame until the window has passed, so objects switch only after the
            // blend.
            yield return new WaitForEndOfFrame();
        }

        // Show awake objects, hide dormant objects
        if (awakenedGameObjects != null)
        {
            for (int i = 0; i < this.awakenedGameObjects.Length; i++)
            {
                this.awakenedGameObjects[i].SetActive(this.isAwakened);
            }
        }

        if (dormantGameObjects != null)
        {
            for (int i = 0; i < this.dormantGameObjects.Length; i++)
            {
                this.dormantGameObjects[i].SetActive(!this.isAwakened);
            }
        }
        if (giantAwkenableAssets != null)
        {
            for (int i = 0; i < this.giantAwkenableAssets.Length; i++)
            {
                // Each asset's awaken runs as its own coroutine on this component, all started in
                // the same frame.
                StartCoroutine(this.giantAwkenableAssets[i].PlayAssetAwaken(giantData.giant, i));
            }
        }
    }

}
