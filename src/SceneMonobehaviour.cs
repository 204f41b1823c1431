/*
 * Base view component whose lifecycle hooks do nothing by default; subclasses override what they
 * need, and the display and hide coroutines end at once unless overridden.
 */
using UnityEngine;
using System.Collections;

public class SceneMonobehaviour : MonoBehaviour {

    public bool IsCached { get; set; }
    public virtual void OnViewCreate(object data = null) { }
    public virtual IEnumerator OnViewDisplay() {
        yield break;
    }
    public virtual IEnumerator OnViewHide() {
        yield break;
    }
    public virtual void OnViewRemove() { }

    public virtual void OnViewWillEnable() { }
    public virtual void OnViewEnabled() { }

    public virtual void OnViewWillDisable() { }
    public virtual void OnViewDisabled() { }
}
