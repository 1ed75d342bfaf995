/*
 * Confirmation popup for buying a tab: Show remembers the tab and the tab to fall back to, Buy
 * charges through GameManager and marks the tab bought, and Close returns to the fallback tab
 * unless the purchase went through.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyTabScreen : MonoBehaviour
{

    public Text priceText;
    Tab currentTab;
    int returnTabIndex;

    public void Show(Tab tab, int _returnTabIndex)
    {
        currentTab = tab;
        priceText.text = tab.price.ToString();
        gameObject.SetActive(true);
        returnTabIndex = _returnTabIndex;
    }

    public void Buy()
    {
        if (GameManager.Instance.Buy(currentTab.price))
        {
            if (AnalyticsManager.Instance)
                AnalyticsManager.Instance.pSetEventKeyVal("Skill", currentTab.name);
            currentTab.Buy();
            Close();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (!currentTab.bought)
            ShopController.Instance.SelectTab(returnTabIndex);
    }
}
