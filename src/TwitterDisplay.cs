/*
 * Swaps a panel's tweet by playing the hide animation, setting the stored text when hiding ends,
 * then playing the show animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display a tweet to the player
/// </summary>
public class TwitterDisplay : MonoBehaviour {

    const string TWEET_DONE_HIDING = "AnimOver";
    const string TWEET_HIDE = "Tweet_Off";
    const string TWEET_SHOW = "Tweet_On";

    string nextTweet;

    public string Text {
        set {
            text.text = value;
        }
    }

    [SerializeField]
    Text text;
    [SerializeField]
    MecanimController mecanimController;

    public void SetNextTweet(string nextValue) {
        // The text is read only when the hide animation ends, so a later call made before then
        // replaces it.
        nextTweet = nextValue;
        mecanimController.Trigger(TWEET_HIDE);
        mecanimController.RegisterOneShot(TWEET_DONE_HIDING, UpdateTweet);
    }

    private void UpdateTweet() {
        Text = nextTweet;
        mecanimController.Trigger(TWEET_SHOW);
    }
}
