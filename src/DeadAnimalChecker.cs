/*
 * Once the shop item initializes with a mannequin, the player's selected customization is copied
 * onto the mannequin's main customize component.
 */
using UnityEngine;

public class DeadAnimalChecker : MonoBehaviour
{
    public CustomizeMaterialAbility playerCustomize;
    public ShopItem deadAnimalItem;

    void Awake()
    {
        if (deadAnimalItem != null)
            deadAnimalItem.InitializeEvent += SetSkin;
    }

    void SetSkin(bool hasMannequin)
    {
        if (playerCustomize != null)
        {
            // Each link is checked because the item may have no mannequin or no customize
            // component.
            if (hasMannequin && deadAnimalItem.mannequin != null && deadAnimalItem.mannequin.mainCustomize != null)
                deadAnimalItem.mannequin.mainCustomize.SetCustom(playerCustomize.selected);
        }
    }
}
