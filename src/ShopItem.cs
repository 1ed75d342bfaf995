using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop entry with a preview mannequin of the player.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public Action<bool> InitializeEvent;
    public Mannequin mannequin;
    public Transform mannequinTarget;
    public new Camera camera;
    public RawImage skinImage;
    public bool freezeMannequin;

    void Start()
    {
        if (Player.Instance != null)
        {
            Mannequin.CreateMannequin(this);
        }
        InitializeEvent?.Invoke(mannequin != null);
    }
}
