/*
 * Builds the three popup kinds from prefabs in a Resources folder. Each Create method loads the
 * named prefab, instantiates it, fills in its text and wires the given callbacks to the popup's
 * events before returning it.
 */
using UnityEngine;
using System;

public static class PopupFactory
{
    /* PUBLIC - METHODS */
    public const string POPUP_SIMPLE = "SimplePopup";
    /// <summary>
    /// These strings are the Resources paths that InstantiatePopup loads, so they must match the
    /// prefab asset names.
    /// </summary>
    public const string POPUP_CONFIRMATION = "ConfirmationPopup";
    public const string POPUP_INPUT = "InputPopup";

    public static Popup CreateSimplePopup(string contentText, Action dismissCallback = null)
    {
        SimplePopup simplePopup = InstantiatePopup<SimplePopup>(POPUP_SIMPLE);
        simplePopup.SetText(contentText);
        // Adding a null callback leaves the event unchanged, so the optional callbacks can be left
        // out without effect.
        simplePopup.OnDismissedEvent += dismissCallback;
        return simplePopup;
    }
    public static Popup CreateConfirmationPopup(string contentText, Action confirmCallback, Action declineCallback = null)
    {
        ConfirmationPopup confirmationPopup = InstantiatePopup<ConfirmationPopup>(POPUP_CONFIRMATION);
        confirmationPopup.SetUp(contentText);
        confirmationPopup.OnConfirmEvent += confirmCallback;
        confirmationPopup.OnDeclineEvent += declineCallback;
        return confirmationPopup;
    }
    public static Popup CreateInputPopup(string titleText, string defaultText, int characterLimit, InputPopup.InputDelegate confirmCallback, Action declineCallback = null)
    {
        InputPopup inputPopup = InstantiatePopup<InputPopup>(POPUP_INPUT);
        inputPopup.SetUp(titleText, defaultText, characterLimit);
        inputPopup.OnConfirmEvent += confirmCallback;
        inputPopup.OnDeclineEvent += declineCallback;
        return inputPopup;
    }

    public static Popup CreateInputPopup(string titleText, int characterLimit, InputPopup.InputDelegate confirmCallback, Action declineCallback = null)
    {
        // Convenience overload in which the field starts empty.
        return CreateInputPopup(titleText, String.Empty, characterLimit, confirmCallback, declineCallback);
    }
    /* END PUBLIC - METHODS */

    private static T InstantiatePopup<T>(string prefabName) where T : Popup
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        var instance = UnitySceneUtility.InstantiatePrefab(prefab);
        // GetComponent searches only the instance's root object, so the popup script must sit on
        // the prefab's root.
        return instance.GetComponent<T>();
    }
}
