/*
 * Keeps an ability active only while it has at least one activator and no deactivators. For the
 * player's ability it also drives a canvas button and its cooldown child. Callers register
 * activators through AddActivator, RemoveActivator and ClearActivators, and each call recomputes
 * state through UpdateState. Update drops activators that have been destroyed. CheckState decides
 * the active flag. ChangeState and the OnActivate/OnDeactivate hooks then show, hide or enable the
 * button, the cooldown child and, optionally, the ability's own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ActiveAbility : Ability 
{
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    [Header("Active")]
    [SerializeField] protected List<Object> activators;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    public Button button;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;
    public AudioClip[] actionSounds;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // Serialized entries are replaced with an empty list, so activators can be added only
        // after AbilityAwake.
        activators = new List<Object>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (playerAbility)
        {
            // Кнопка способности
            if (button != null)
            {
                // Passing true finds the cooldown child even while it is inactive, which
                // ChangeState needs because it toggles that child. For non-player abilities
                // buttonCoolDown stays null.
                buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
            }
        }
    }

    protected virtual void Update()
    {
        for (int i = 0; i < activators.Count; i++)
        {
            // A destroyed UnityEngine.Object compares equal to null, so this removes activators
            // whose objects were destroyed.
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                UpdateState();
                // Removal shifts later items down one place. For [A, destroyed, B], i=1 is removed
                // and i drops back to 0, so B at index 1 is checked next.
                i--;
            }
        }
    }

    public override void Act() 
    {
        base.Act();
        if(actionSounds.Length > 0)
        {
            SoundManager.PlaySound(actionSounds.RandomItem(), 1, false, animal.animalTransform);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (animal == Player.Instance && button != null)
        {
            if (changeInteractableValue) button.interactable = true;
            if (disableButtonOnDeactivate) button.gameObject.SetActive(true);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (animal == Player.Instance)
        {
            if (button != null)
            {
                if (changeInteractableValue) button.interactable = false;
                if (disableButtonOnDeactivate) button.gameObject.SetActive(false);
            }
            else Debug.Log("Button missing! " + name);
        }
    }

    protected override void CheckState() 
    {
        // Any deactivator keeps the ability off, whatever the number of activators.
        active =
        deactivators.Count == 0 &&
        activators.Count > 0;
    }

    protected override void ChangeState() 
    {
        if (disableAbilityItself)
        {
            // Once this GameObject is inactive, Unity stops calling Update, so destroyed
            // activators are not pruned until it is active again.
            gameObject.SetActive(active);
        }
        base.ChangeState();
        if(buttonCoolDown != null && changeInteractableValue)
        {
            buttonCoolDown.gameObject.SetActive(active);
        }
    }

    public void AddActivator(Object activator)
    {
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object activator)
    {
        bool result = false;
        // Removes every copy, and UpdateState runs even when nothing was removed.
        while (activators.Remove(activator))
        {
            result = true;
        }
        UpdateState();
        return result;
    }

    public virtual void ClearActivators()
    {
        activators.Clear();
        UpdateState();
    }
}
