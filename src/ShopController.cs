using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the shop's tabs; a tab not bought yet opens the buy screen instead.
/// </summary>
public class ShopController : MonoBehaviour
{
    private static ShopController instance;
    public static ShopController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ShopController>();
            }
            return instance;
        }
    }

    public List<Tab> tabs;
    public BuyTabScreen buyTabScreen;
    public int currentTab;

    void Start()
    {
        SelectTab(currentTab);
    }

    public void SelectTab(int index)
    {
        if (index < 0 || index >= tabs.Count) return;
        Tab tab = tabs[index];
        if (tab.bought)
        {
            currentTab = index;
            for (int i = 0; i < tabs.Count; i++)
            {
                if (tabs[i].content != null) tabs[i].content.SetActive(i == index);
            }
        }
        else
        {
            // Closing the buy screen without buying comes back to the current tab.
            buyTabScreen.Show(tab, currentTab);
        }
    }
}
