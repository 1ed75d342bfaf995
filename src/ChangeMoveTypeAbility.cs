using System;

/// <summary>
/// Keeps one move ability active at a time; the fly, land and dive buttons call ChangeMoveType.
/// </summary>
[Prefix("Смена передвижения", "Change move type")]
public class ChangeMoveTypeAbility : Ability
{
    public Action<BaseMoveAbility> MoveTypeChanged;

    public void ChangeMoveType(BaseMoveAbility move)
    {
        // The others are blocked first, so two move abilities are never active together.
        foreach (BaseMoveAbility other in GetAbilities<BaseMoveAbility>())
        {
            if (other != move) other.AddDeactivator(this);
        }
        move.RemoveDeactivator(this);
        MoveTypeChanged?.Invoke(move);
    }
}
