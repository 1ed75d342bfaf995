/*
 * A non-player Animal. After the base start-up it caches its path-finding and health abilities and
 * creates a map marker if it is an ally or a boss; bots with neither ability get no marker. When
 * destroyed, it also removes itself from BotManager.
 */
using UnityEngine;

public class Bot : Animal
{
    public enum BotType
    {
        Custom,
        Peaceful,
        Passive,
        Agressive,
        Boss
    }

    [HideInInspector]
    public BotType botType;

    private PathFindAbility pathFindAbility;

    public bool mustLookOnTarget = false;

    internal BotManager.BotArea spawnArea;
    internal Transform spawnPoint;
    Health health;

    protected override void Start()
    {
        base.Start();
        pathFindAbility = GetAbility<PathFindAbility>();
        CreateMark();
        health = GetAbility<Health>();
    }

    private void CreateMark()
    {
        // Allies are checked before bosses. When the map legend exists it draws the mark.
        // Otherwise a prefab mark is tinted green for a child that has a parent, yellow for other
        // allies and red for bosses.
        if (GetAbility<AllyAbility>())
        {
            ChildAbility childAbility = GetAbility<ChildAbility>();
            bool isChild = childAbility != null && childAbility.parent != null;
            if (MapLegendController.Instance) MapLegendController.Instance.CreateMapMark(isChild ? LegendPointType.ChildAlly : LegendPointType.Ally, transform);
            else
            {
                Color color = isChild ? Color.green : Color.yellow;

                var prefab = GamePrefabs.Prefabs.mapMark;
                // Placed at the map camera's height, or at 30 when no MapController exists.
                // Renderer.material gives the mark its own material copy, so tinting does not
                // change the prefab's shared material.
                mapMark = Instantiate(prefab, transform.position.XZ(!MapController.Instance ? 30 : MapController.Instance.cameraHeight), prefab.transform.rotation);
                mapMark.transform.SetParent(GameManager.Instance.mapMarksContainer);
                Renderer visualPart = mapMark.GetComponentInChildren<Renderer>();
                Material paint = visualPart.material;
                paint.color = color;
            }
        }
        else if (GetAbility<BossAbility>())
        {
            if (MapLegendController.Instance != null) MapLegendController.Instance.CreateMapMark(LegendPointType.Boss, transform);
            else
            {

                var prefab = GamePrefabs.Prefabs.mapMark;
                mapMark = Instantiate(prefab, transform.position.XZ(!MapController.Instance ? 30 : MapController.Instance.cameraHeight), prefab.transform.rotation);
                mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
                Renderer visualPart = mapMark.GetComponentInChildren<Renderer>();
                Material paint = visualPart.material;
                paint.color = Color.red;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (BotManager.Instance != null)
        {
            BotManager.Instance.RemoveBot(this);
        }
    }
}
