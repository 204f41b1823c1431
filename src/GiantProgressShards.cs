/*
 * Plays a shard burst for one giant. It shows the parent of the shard controller at the giant's
 * enum index, and when the burst-complete event fires once, it hides that parent again and runs
 * the optional callback.
 */
using System;
using UnityEngine;

public class GiantProgressShards : MonoBehaviour
{
    const string ANIM_EVENT_BURST_COMPLETE      = "ShardBurstComplete";

    public MecanimController[] shards;

    public void Awake() {
    }

    public void AnimateBurst(Giants giant, Action callback = null) { 
        MecanimController shard = shards[(int)giant];
        shard.RegisterOneShot(ANIM_EVENT_BURST_COMPLETE, () => {
            shard.transform.parent.gameObject.SetActive(false);
            if (callback != null) {
                callback();
            }
        });
        shard.transform.parent.gameObject.SetActive(true);
    }
}
