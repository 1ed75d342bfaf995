using UnityEngine;

[Prefix("Союзник", "Ally")]
public class AllyAbility : Ability
{
    public Animal leader;

    // The side the animal had before it joined a leader.
    Animal.Side ownSide;

    /// <summary>
    /// Joins the leader's side and follows it through the animal's PathFindAbility, if any.
    /// </summary>
    public void SetAlly(Animal leader)
    {
        if (this.leader == null) ownSide = animal.side;
        this.leader = leader;
        animal.side = leader.side;
        PathFindAbility pathFind = GetAbility<PathFindAbility>();
        if (pathFind != null) pathFind.SetTarget(this, leader.animalTransform);
    }

    /// <summary>
    /// Leaves the given side: back to the animal's own side when it is on that one.
    /// </summary>
    public void DeleteAlly(Animal.Side side)
    {
        leader = null;
        if (animal.side == side) animal.side = ownSide;
    }
}
