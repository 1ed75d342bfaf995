using UnityEngine;

/// <summary>
/// A shop tab; one not bought yet is offered for its price.
/// </summary>
public class Tab : MonoBehaviour
{
    public int price;
    public bool bought;
    public bool show = true;
    public GameObject content;

    public void Buy()
    {
        bought = true;
        ShopController.Instance.SelectTab(ShopController.Instance.tabs.IndexOf(this));
    }
}
