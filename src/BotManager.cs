using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the bots of each area at its points and gives them points to walk to.
/// </summary>
public class BotManager : MonoBehaviour
{
    private static BotManager instance;
    public static BotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    [System.Serializable]
    public class BotArea
    {
        public string name;
        public Transform pointsContainer;
        public Bot[] prefabs;
        public int count;
        [System.NonSerialized]
        public List<Bot> bots = new List<Bot>();
    }

    public List<BotArea> areas;

    void Start()
    {
        foreach (BotArea area in areas)
        {
            if (area.pointsContainer == null || area.pointsContainer.childCount == 0) continue;
            for (int i = 0; i < area.count; i++)
            {
                Bot prefab = area.prefabs.RandomItem();
                if (prefab == null) continue;
                Transform point = area.pointsContainer.Childs().RandomItem();
                Bot bot = Instantiate(prefab, point.position, point.rotation);
                bot.spawnArea = area;
                bot.spawnPoint = point;
                area.bots.Add(bot);
            }
        }
    }

    public void RemoveBot(Bot bot)
    {
        if (bot.spawnArea != null) bot.spawnArea.bots.Remove(bot);
    }

    /// <summary>
    /// A random point of the bot's area; a bot without an area gets a point of any area that has
    /// points. Null when there is none.
    /// </summary>
    public Transform GetTargetPoint(Bot bot)
    {
        BotArea area = bot != null ? bot.spawnArea : null;
        if (area == null)
        {
            area = areas.FindAll(a => a.pointsContainer != null && a.pointsContainer.childCount > 0).RandomItem();
        }
        if (area == null || area.pointsContainer == null || area.pointsContainer.childCount == 0) return null;
        return area.pointsContainer.Childs().RandomItem();
    }
}
