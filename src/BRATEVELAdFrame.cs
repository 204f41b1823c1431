/*
 * Exposes the sprite of a serialized Image as a property, and forwards the ad and close button
 * handlers to the OnAdClicked and OnAdFrameClose events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BRATEVELAdFrame : MonoBehaviour {
    [SerializeField]
    private Image adImage;

    public Sprite AdImageSprite {
        get { return adImage.sprite; }
        set { adImage.sprite = value; }
    }

    public void OnAdButtonClicked() {
        OnAdClicked();
    }

    public void OnCloseButtonClicked() {
        OnAdFrameClose();
    }

    public event Action OnAdFrameClose;
    public event Action OnAdClicked;
}
