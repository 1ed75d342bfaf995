/*
 * Switches an animal between alternative models. For each skin, the object of its first Animator
 * is enabled only when its index equals selected; without skins, plain GameObjects are toggled the
 * same way. For animator skins, the animal's animators list is replaced by the chosen skin's
 * animators, so code driving animal.animators reaches the visible model.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Способность замены мешей. В Animal добавдять в animators ту модель, для которой применяется способность.
/// Для активатора в режиме автомата.
/// </summary>
[Prefix("Смена модели", "Работает с GameObject или Animator")]
public class CustomizeModelAbility : CustomizeAbillity
{
    [System.Serializable]
    public class Skin
    {
        public List<Animator> animators;
    }

    public List<Skin> skins = new List<Skin>();
    public List<GameObject> gameObjects = new List<GameObject>();
    GrabAbility grabAbility;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // Skins take priority over gameObjects. When both lists are empty, totalObjects keeps
        // whatever the base set.
        if (skins.Count > 0) totalObjects = skins.Count;
        else if (gameObjects.Count > 0) totalObjects = gameObjects.Count;
        grabAbility = this.GetAbility<GrabAbility>();
    }

    protected override void Set()
    {
        if (skins.Count > 0)
        {
            for (int i = 0; i < skins.Count; i++)
            {
                // Only animators[0] is toggled per skin, so each skin needs at least one animator,
                // and that animator's object should hold the whole model.
                skins[i].animators[0].gameObject.SetActive(i == selected);
            }
            // A new list is built from the skin's animators, so later edits to animal.animators
            // leave the skin's own list unchanged.
            animal.animators = new List<Animator>(skins[selected].animators);
        }
        else
        {
            for (int i= 0; i < gameObjects.Count; i++)
            {
                gameObjects[i].SetActive(i == selected);
            }
        }
    }
}
