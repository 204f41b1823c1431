/*
 * Shows a loading backdrop: a per-giant nebula prefab if one loads, otherwise looping star-trail
 * constellations. The static LoadNebula starts an asynchronous Resources load, and it must run
 * before OnViewDisplay for that nebula to appear. The request and the active nebula are kept in
 * static fields, so they outlive this object. OnViewHide sets levelIsLoaded, which makes OnLoopEnd
 * stop each trail, then waits until none is running.
 */
using UnityEngine;
using System.Collections;

public class LoadingViewController : SceneMonobehaviour {
	[SerializeField] private GameObject constellationAnchorObject = null;
	[SerializeField] StarTrail[] loadingConstellations = null;

	/// <summary>
	/// OnViewHide polls this once per frame.
	/// </summary>
	private bool StarLinesAreRunning {
		get {
			for (int i = 0; i < loadingConstellations.Length; i++) {
				if (loadingConstellations[i].IsCurrentlyRunning) {
					return true;
				}
			}
			return false;
		}
	}

	private bool levelIsLoaded = false;

    private static ResourceRequest loadRequest;
    private static NebulaController activeNebula = null;

	private void Awake() {
		CmdSystem.Execute("con_notifytime 0");
		CmdSystem.Execute("con_enable_button 0");
	}

	private void Start() {
		levelIsLoaded = false;

		for (int i = 0; i < loadingConstellations.Length; i++) {
			loadingConstellations[i].OnLoopEnded += OnLoopEnd;
		}
	}

	private void OnDestroy() {
		for (int i = 0; i < loadingConstellations.Length; i++) {
			loadingConstellations[i].OnLoopEnded -= OnLoopEnd;
		}
        Destroy(activeNebula);
        // With the static reference cleared, the next LoadNebula starts a fresh load even for the
        // same giant.
        activeNebula = null;
	}

	public static void LoadNebula(GiantData giant) {
        // A new load starts only if no nebula is held or it belongs to another giant; a mismatched
        // nebula is destroyed first, so only a reused one gets SetPriorProgress.
        if (activeNebula == null || giant.giant != activeNebula.giant)
        {
            if(activeNebula != null)
            {
                Destroy(activeNebula.gameObject);
                activeNebula = null;
            }

            var nebulaName = giant.giant.ToString()+"Nebula";
            loadRequest = Resources.LoadAsync<GameObject>(nebulaName);
        }
        if(activeNebula != null)
        {
            activeNebula.SetPriorProgress();
        }
    }

	private void OnLoopEnd(StarTrail trailThatEnded) {
		// Before loading ends, trails keep looping; afterwards each stops as its current loop
		// ends.
		if (levelIsLoaded) {
			trailThatEnded.Stop(false);
		}
	}

	// Transition In
	public override IEnumerator OnViewDisplay() {
		// Disable Activity
		levelIsLoaded = false;

        while(loadRequest != null && !loadRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        GameObject instance = null;
        if (loadRequest != null)
        {
            var nebula = (GameObject)loadRequest.asset;
            instance = UnitySceneUtility.InstantiatePrefab(nebula, this.transform, nebula.transform.localPosition,nebula.transform.localScale);
            // Clearing the request keeps a later display from instantiating the same asset again.
            loadRequest = null;
        }
		if (instance != null) {
            activeNebula = instance.GetComponent<NebulaController>();
		}
		if (activeNebula != null) {
			activeNebula.gameObject.SetActive(true);
			constellationAnchorObject.SetActive(false);
		} else {
			constellationAnchorObject.SetActive(true);
			for (int i = 0; i < loadingConstellations.Length; i++) {
				if (loadingConstellations[i] != null && loadingConstellations[i].isActiveAndEnabled) {
					loadingConstellations[i].Play(true);
				}
			}
		}

		// Wait until the parent's transition completes
		yield return StartCoroutine(base.OnViewDisplay());
	}

	// Transition Out
	public override IEnumerator OnViewHide() {
		// Without this flag OnLoopEnd never stops the trails and this wait would not end.
		levelIsLoaded = true;
		while (StarLinesAreRunning) {
			yield return new WaitForEndOfFrame();
		}
	}
}
