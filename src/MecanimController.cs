using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Wraps the Animator beside it. The clips' animation events call OnAnimationEvent with an event
/// name, which runs the handlers added for that name; one-shot handlers run once and are removed.
/// </summary>
[RequireComponent(typeof(Animator))]
public class MecanimController : MonoBehaviour
{
    /* PRIVATE */
    private Animator animator;
    private Dictionary<string, Action> events = new Dictionary<string, Action>();
    private Dictionary<string, Action> oneShots = new Dictionary<string, Action>();
    /* END PRIVATE */

    /* PUBLIC - PROPERTIES */
    public Animator Animator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            return animator;
        }
    }
    /* END PUBLIC - PROPERTIES */

    /* PUBLIC - METHODS */
    public void Trigger(string trigger)
    {
        Animator.SetTrigger(trigger);
    }

    public void SetBool(string name, bool value)
    {
        Animator.SetBool(name, value);
    }

    public void AddEvent(string eventName, Action handler)
    {
        Action handlers;
        events.TryGetValue(eventName, out handlers);
        events[eventName] = handlers + handler;
    }

    public void RemoveEvent(string eventName, Action handler)
    {
        Action handlers;
        if (events.TryGetValue(eventName, out handlers))
        {
            events[eventName] = handlers - handler;
        }
    }

    public void RegisterOneShot(string eventName, Action handler)
    {
        Action handlers;
        oneShots.TryGetValue(eventName, out handlers);
        oneShots[eventName] = handlers + handler;
    }

    /// <summary>
    /// Called by the animation events of the clips.
    /// </summary>
    public void OnAnimationEvent(string eventName)
    {
        Action oneShot;
        if (oneShots.TryGetValue(eventName, out oneShot))
        {
            oneShots.Remove(eventName);
        }
        Action handlers;
        events.TryGetValue(eventName, out handlers);
        if (handlers != null)
        {
            handlers();
        }
        if (oneShot != null)
        {
            oneShot();
        }
    }
    /* END PUBLIC - METHODS */
}
