/*
 * Polls every frame for the key mapped to the Android back button and forwards each press to the
 * single handler currently registered.
 */
using UnityEngine;

public class AndroidBackButtonManager : MonoBehaviour {
	
	//--------------------------------------------------------------------------
	//	Constants
	//--------------------------------------------------------------------------
	const KeyCode INPUT_ANDROID_BACK_BUTTON = KeyCode.Escape;		// There is a known bug with this actually being the menu key on android. KeyCode.Menu.

	//--------------------------------------------------------------------------
	//	Private Vars
	//--------------------------------------------------------------------------
	private AndroidBackClickHandler backClickHandler;
	
	//--------------------------------------------------------------------------
	//	Private Methods
	//--------------------------------------------------------------------------
	void Update()
	{
		if (Input.GetKeyDown(INPUT_ANDROID_BACK_BUTTON))
		{
            // With no handler set, presses are ignored.
            if(backClickHandler != null)
            {
                backClickHandler.OnBackClick();
            }
		}
	}

    //--------------------------------------------------------------------------
    //	Public Methods
    //--------------------------------------------------------------------------
    public void SetBackClickHandler(AndroidBackClickHandler backClickHandler)
    {
        // Replaces any earlier handler; passing null stops forwarding.
        this.backClickHandler = backClickHandler;
    }
}
