/*
 * Applies a player's outfit, hair and face to the character's renderers and saves each choice by
 * name through DataManager. An outfit is swapped by giving every child atlas sprite selector the
 * new atlas. Hair and face sprites go to serialized renderers, which are hidden when a sprite is
 * null. The change happens either at once or after a timed particle burst. Console commands set
 * any part by name and take the other parts from CustomizationManager's current values.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerAppearanceController : MonoBehaviour
{
    /* NESTED TYPES */
    [System.Serializable]
    private class Hair
    {
        /* SERIALIZED */
	    [SerializeField]
	    private SpriteRenderer frontHair;
	    [SerializeField]
	    private SpriteRenderer frontQuiff;
	    [SerializeField]
	    private SpriteRenderer backHair;
	    [SerializeField]
	    private SpriteRenderer backQuiff;
        /* END SERIALIZED */

        /* PUBLIC - PROPERTIES */
		public SpriteRenderer FrontHair { get { return frontHair; } }
		public SpriteRenderer FrontQuiff { get { return frontQuiff; } }
		public SpriteRenderer BackHair { get { return backHair; } }
		public SpriteRenderer BackQuiff { get { return backQuiff; } }
        /* END PUBLIC - PROPERTIES */

        public void CheckSerializedVariables()
        {
        }
    }
    /// <summary>
    /// Holds the face renderer that ApplyPlayerFace updates.
    /// </summary>
    [System.Serializable]
    private class Face
    {
        /* SERIALIZED */
        [SerializeField]
        private SpriteRenderer faceSprite;
        /* END SERIALIZED */

        /* PUBLIC - PROPERTIES */
        public SpriteRenderer FaceSprite { get { return faceSprite; } }
        /* END PUBLIC - PROPERTIES */

        public void CheckSerializedVariables()
        {
        }
    }

    /* SERIALIZED */
    [SerializeField]
    private Hair hairSprites;
    [SerializeField]
    private Face faceSprites;
    [SerializeField]
    private ParticleSystem outfitChangeParticles;
    /// <summary>
    /// Number of seconds the particles emit before emission stops and any completion callback runs.
    /// </summary>
    [SerializeField]
    private float outfitChangeTime;
    /* END SERIALIZED */

    /* PRIVATE */
    private BRATEVELAtlasSpriteSelector[] spriteSelectors;
    /* END PRIVATE */
    
    /* MONOBEHAVIOUR METHODS */
    private void Awake()
    {
        // Passing true includes selectors on inactive children, so parts hidden at this moment
        // still receive new outfits.
        spriteSelectors = GetComponentsInChildren<BRATEVELAtlasSpriteSelector>(true);
        // Emission starts off, and PlayOutfitChangeCoroutine turns it on only for the length of a
        // burst.
        outfitChangeParticles.enableEmission = false;
        hairSprites.CheckSerializedVariables();
        faceSprites.CheckSerializedVariables();
        RegisterCommands();
    }
    /* END MONOBEHAVIOUR METHODS */

    /* COMMAND HANDLERS */
    void ApplyPlayerOutfit(CmdArgs args)
    {
        CustomizationManager customizationManager = ServiceLocator.Get<CustomizationManager>();
        // args[1] is the first word after the command name. Hair and face stay at their current
        // values.
        this.SetPlayerAppearance(customizationManager.GetPlayerOutfitInfo(args[1]), 
            customizationManager.GetCurrentPlayerHair(), 
            customizationManager.GetCurrentPlayerFace());
    }
    void ApplyPlayerHair(CmdArgs args)
    {
        CustomizationManager customizationManager = ServiceLocator.Get<CustomizationManager>();
        this.SetPlayerAppearance(customizationManager.GetCurrentPlayerOutfit(), 
            customizationManager.GetPlayerHairInfo(args[1]), 
            customizationManager.GetCurrentPlayerFace());
    }
    void ApplyPlayerFace(CmdArgs args)
    {
        CustomizationManager customizationManager = ServiceLocator.Get<CustomizationManager>();
        int faceIdx = 0;
        Sprite face = null;
        // A numeric argument is treated as a face index, and anything else as a face name.
        if (int.TryParse(args[1], out faceIdx))
        {
            face = customizationManager.GetPlayerFace(faceIdx);
        }
        else
        {
            face = customizationManager.GetPlayerFace(args[1]);
        }
        this.SetPlayerAppearance(customizationManager.GetCurrentPlayerOutfit(), 
            customizationManager.GetCurrentPlayerHair(), 
            face);
    }
    public void SetPlayerAppearance(CmdArgs args)
    {
        // Four entries are required: the command name, then the outfit, hair and face.
        if (args.ArgC() != 4)
        {
            uConsole.Log("usage: SetAppearance <outfitname> <hairname> <facenumber>");
            return;
        }

        CustomizationManager customizationManager = ServiceLocator.Get<CustomizationManager>();
        int faceIdx = 0;
        Sprite face = null;
        if (int.TryParse(args[3], out faceIdx))
        {
            face = customizationManager.GetPlayerFace(faceIdx);
        }
        else
        {
            face = customizationManager.GetPlayerFace(args[3]);
        }
        this.SetPlayerAppearance(customizationManager.GetPlayerOutfitInfo(args[1]), 
            customizationManager.GetPlayerHairInfo(args[2]), 
            face);
    }
    /* END COMMAND HANDLERS */
    
    /* PRIVATE */

    void RegisterCommands()
    {
       CmdSystem.Add("SetOutfit", ApplyPlayerOutfit, CmdFlags.None, "Sets the player's outfit.");
       CmdSystem.Add("SetHair", ApplyPlayerHair, CmdFlags.None, "Sets the player's hair.");
       CmdSystem.Add("SetFace", ApplyPlayerFace, CmdFlags.None, "Sets the player's face.");
       CmdSystem.Add("SetAppearance", SetPlayerAppearance, CmdFlags.None, "Sets the player's Outfit, Hair, and Face");
    }
    /* END PRIVATE */

    /* PUBLIC - METHODS */
    public void SetPlayerAppearance(BRATEVELAtlas outfit, PlayerHair hair, Sprite face, bool showParticles = false, Action particleAnimationFinishedCallback = null)
    {
        // With particles, the change moves into a coroutine, and this method returns before the
        // new parts are applied.
        if (showParticles)
        {
            StartCoroutine(ChangePlayerAppearance(outfit, hair, face, particleAnimationFinishedCallback));
        }
        else
        {
            ApplyPlayerOutfit(outfit);
            ApplyPlayerHair(hair);
            ApplyPlayerFace(face);
        }
    }

    private IEnumerator ChangePlayerAppearance(BRATEVELAtlas outfit, PlayerHair hair, Sprite face, Action animationFinishedCallback = null)
    {
        //First turn on the outfit change particles.
        yield return StartCoroutine(this.PlayOutfitChangeCoroutine(animationFinishedCallback));
        
        //Apply character
        ApplyPlayerOutfit(outfit);
        ApplyPlayerHair(hair);
        ApplyPlayerFace(face);
    }

    /// <summary>
    /// Plays the burst alone; the appearance does not change.
    /// </summary>
    public void PlayOutfitChangeParticles(Action animationFinishedCallback = null)
    {
        StartCoroutine(this.PlayOutfitChangeCoroutine(animationFinishedCallback));
    }

    private IEnumerator PlayOutfitChangeCoroutine(Action animationFinishedCallback)
    {
        outfitChangeParticles.enableEmission = true;
        yield return new WaitForSeconds(this.outfitChangeTime);
        outfitChangeParticles.enableEmission = false;

        if (animationFinishedCallback != null)
        {
            animationFinishedCallback();
        }
    }

    public void ApplyPlayerOutfit(BRATEVELAtlas newOutfit)
    {
        // Only selectors found in Awake are updated. Children added later keep their old atlas.
        ServiceLocator.Get<DataManager>().SetCurrentPlayerOutfitName(newOutfit.name);
        for (int i = 0; i < this.spriteSelectors.Length; ++i)
        {
            this.spriteSelectors[i].Atlas = newOutfit;
        }
    }
    
    public void ApplyPlayerHair(PlayerHair newHair)
    {
        // Each of the four hair parts is optional. A null sprite in the PlayerHair hides the
        // matching renderer's object, so a style without quiffs hides both quiff objects.
        ServiceLocator.Get<DataManager>().SetCurrentPlayerHairName(newHair.name);
        this.SetSpriteRenderer(this.hairSprites.FrontHair, newHair.FrontHair);
        this.SetSpriteRenderer(this.hairSprites.FrontQuiff, newHair.FrontQuiff);
        this.SetSpriteRenderer(this.hairSprites.BackHair, newHair.BackHair);
        this.SetSpriteRenderer(this.hairSprites.BackQuiff, newHair.BackQuiff);
    }
    
    public void ApplyPlayerFace(Sprite newFace)
    {
        ServiceLocator.Get<DataManager>().SetCurrentPlayerFaceName(newFace.name);
        this.SetSpriteRenderer(this.faceSprites.FaceSprite, newFace);
    }
    /* END PUBLIC - METHODS */

    /* HELPERS */
    private void SetSpriteRenderer(SpriteRenderer spRenderer, Sprite sprite)
    {
        if (sprite == null)
        {
            // The renderer's whole GameObject is deactivated, which also hides any children it
            // has.
            spRenderer.gameObject.SetActive(false);
        }
        else
        {
            // Reactivated before the sprite is assigned, so a part hidden by an earlier null
            // sprite shows again.
            spRenderer.gameObject.SetActive(true);
            spRenderer.sprite = sprite;
        }
    }
    /* END HELPERS */
}
