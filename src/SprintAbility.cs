/*
 * SprintAbility is a passive sprint that starts blocked by its own deactivator. Enable lifts that
 * block and applies the level's speed multiplier to every move ability. Disable restores the
 * multiplier to 1 and blocks it again. While it is active, Act drains Endurance, and it turns
 * itself off when Endurance runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[TargetRefresh(refreshType = RefreshMask.Update)]
[Prefix("Спринт", "Sprint")]
[RequiredAbility(typeof(Endurance))]
public class SprintAbility : PassiveAbility {
    public Button button;
    public ControlsButton forwardButton;
    [Header("Sprint")]
    public float enduranceDecrease = 5f;
    public float[] perLevelSpeedMultipliers;

    PointerEventData eventData;


    List<BaseMoveAbility> moveAbilities;
    Endurance endurance;
    float startTime;
    public override void AbilityStart() {
        base.AbilityStart();
        moveAbilities = GetAbilities<BaseMoveAbility>();
        endurance = GetAbility<Endurance>();
        eventData = new PointerEventData(EventSystem.current);
        // The sprint starts switched off until Enable is called.
        AddDeactivator(this);
    }

    void Update() {
        if (playerAbility) {
            // For the player, the button is unusable at 5 endurance or less, and any running
            // sprint stops.
            if (endurance.Value <= 5f) {
                button.interactable = false;
                Disable();
            }
            else
                button.interactable = true;
        }
        
    }

    public void Enable() {
        if (!active && endurance.Value > 0f) {
            RemoveDeactivator(this);
            if (forwardButton)
                forwardButton.OnPointerEnter(eventData);
            foreach (var item in moveAbilities) {
                // perLevelSpeedMultipliers is indexed by level, so it must have an entry for every
                // level the ability can reach.
                item.AddMultiplier(this, perLevelSpeedMultipliers[level]);
            }
        }
    }

    public void Disable() {
        if (active) {
            if (forwardButton)
                forwardButton.OnPointerExit(eventData);
            AddDeactivator(this);
            foreach (var item in moveAbilities) {
                item.AddMultiplier(this, 1f);
            }
        }
    }

    protected override void UpdateState() {
        base.UpdateState();
        if (button != null)
            button.gameObject.SetActive(!deactivators.Exists(o => o != this));
    }

    public override void Act() {
        base.Act();
        if (active)
            endurance.Value -= enduranceDecrease * refreshTime;
        if (endurance.Value <= 0f)
            Disable();
    }
}
