using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Plays the villager colourization for a given giant.
public class ColourizationTester : MonoBehaviour
{
	public VillagerColourizationController colourizationController;

    /// <summary>
    /// The true argument is passed through to SetColourizationForGiant.
    /// </summary>
    public void PlayColourizationForGiant(Giants giant)
    {
        colourizationController.SetColourizationForGiant(giant, true);
    }
}
