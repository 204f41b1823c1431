using System;
using UnityEngine;

/// <summary>
/// Description: This class is in charge of customized player heroes.
/// Outfits and hair are customized here and the rest of the game can ask for these customizations.
/// </summary>
public class CustomizationManager : MonoBehaviour
{
	//array of Outfits to use until we have data ready
	[SerializeField]
	private BRATEVELAtlas[] heroOutfits;

	//array of Hair styles to use until we have data ready
	[SerializeField]
	private PlayerHair[] heroHairs;
	
	public BRATEVELAtlas GetCurrentPlayerOutfit()
    {
        DataManager dataManager = ServiceLocator.Get<DataManager>();

        string outfitName = dataManager.GetCurrentPlayerOutfitName();
		return (GetPlayerOutfitInfo(outfitName));
	}

    /// <summary>
    /// Matches by asset name and returns null when no outfit has that name; with duplicates the
    /// first wins.
    /// </summary>
    public BRATEVELAtlas GetPlayerOutfitInfo(string outfitName)
    {
        return Array.Find(heroOutfits, (BRATEVELAtlas outfit) => outfit.name == outfitName);
	}
	
	public PlayerHair GetCurrentPlayerHair()
	{
        DataManager dataManager = ServiceLocator.Get<DataManager>();

        string hairName = dataManager.GetCurrentPlayerHairName();
		return (GetPlayerHairInfo(hairName));
	}

	/// <summary>
	/// Returns null when no hair style matches the name.
	/// </summary>
	public PlayerHair GetPlayerHairInfo(string hairName)
	{
        return Array.Find(heroHairs, (PlayerHair hair) => hair.name == hairName);
	}
	
    public Sprite GetCurrentPlayerFace()
    {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        return GetPlayerFace(dataManager.GetCurrentPlayerFaceName());
	}

    /// <summary>
    /// The integer is cast straight to the Giants enum without a range check.
    /// </summary>
    public Sprite GetPlayerFace(int giantID)
    {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        return dataManager.GetDataForGiant((Giants)giantID).giantPlayerFace;
	}
	
    /// <summary>
    /// Searches giants 0 to NUM_GIANTS-1 by face sprite name; an unknown name falls back to the
    /// Curiosity face rather than null.
    /// </summary>
    public Sprite GetPlayerFace(string name)
    {
        DataManager dataManager = ServiceLocator.Get<DataManager>();

        for (int i = 0, numOfGiants = GiantsConstants.NUM_GIANTS; i < numOfGiants; i++)
        {
            var currentPlayerFace = dataManager.GetDataForGiant((Giants)i).giantPlayerFace;
            
            if (currentPlayerFace.name == name)
            {
                return currentPlayerFace;
            }
        }

        // default to Curiosity
        return dataManager.GetDataForGiant(Giants.Curiosity).giantPlayerFace;
    }
}
