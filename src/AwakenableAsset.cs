/*
 * Shows an environment asset in a state between dormant and awakened, from a completion
 * percentage. Each threshold-limited child object is switched on once the percentage reaches its
 * limit. Each sprite pair is also blended by setting the awakened sprite's alpha to that value.
 * The percentage can be passed in directly or looked up from the DataManager for a giant and
 * level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AwakenableAsset : MonoBehaviour {
    /// <summary>
    /// Each entry pairs an awakened and a dormant renderer. BlendSprites keeps both visible and
    /// fades only the awakened one.
    /// </summary>
    [SerializeField] private AwakenableSpriteSet[] awakenableSprites;
    /// <summary>
    /// Objects switched on or off by a percentage threshold. May be null, which skips the threshold
    /// pass.
    /// </summary>
    [SerializeField] private List<AwakenPercentageLimited> percentageAwakenableAssets;

    [System.Serializable]
    class AwakenableSpriteSet {
        public SpriteRenderer awakenedSprite;

        public SpriteRenderer dormantSprite;
    }

    [System.Serializable]
    class AwakenPercentageLimited {
        public GameObject objectToEnable;
        public float awakenLimit;
    }

    void Awake() {

    }

    public void SetAssetAwakened(float awakePercentage) {
        if (percentageAwakenableAssets != null) {
            for (int i = 0; i < percentageAwakenableAssets.Count; i++) {
                // Limit and percentage compare inclusively, so a limit of 0.5 enables its object
                // at exactly 0.5. Objects above the percentage are switched off again, so lowering
                // the value hides them.
                percentageAwakenableAssets[i].objectToEnable.SetActive(percentageAwakenableAssets[i].awakenLimit <= awakePercentage);
            }
        }


        BlendSprites(awakePercentage);
    }

    /// <summary>
    /// Does nothing when no DataManager is registered with the ServiceLocator, leaving the asset as
    /// it was.
    /// </summary>
    public void SetAssetAwakened(Giants giant, int level) {
        DataManager dataManager = ServiceLocator.Get<DataManager>();

        if (dataManager != null) {
            float percentage = dataManager.GetLevelCompletionPercentage(giant, level);
            SetAssetAwakened(percentage);
        }
    }

    /// <summary>
    /// Applies the state at once, then waits one end-of-frame before the coroutine completes.
    /// </summary>
    public IEnumerator PlayAssetAwaken(Giants giant, int level) {
        SetAssetAwakened(giant, level);
        yield return new WaitForEndOfFrame();
    }

    public void BlendSprites(float amount) {
        for (int i = 0; i < awakenableSprites.Length; i++) {
            awakenableSprites[i].awakenedSprite.gameObject.SetActive(true);
            awakenableSprites[i].dormantSprite.gameObject.SetActive(true);

            // The amount is used directly as alpha, so 0 leaves the awakened sprite transparent
            // and 1 makes it opaque. The dormant sprite's colour is never changed.
            awakenableSprites[i].awakenedSprite.color = new Color(1, 1, 1, amount);

        }

    }

}
