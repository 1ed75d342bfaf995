using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The make-child button: lays an egg, and after hatchTime childsCount children hatch next to the
/// animal, become its children (ParentAbility) and its allies.
/// </summary>
[Prefix("Рождение детей", "Make child")]
[RequiredAbility(typeof(ParentAbility))]
public class MakeChildAbility : ActiveAbility
{
    public Action Done;
    public int childsCount = 1;
    public float hatchTime = 5f;

    public override void AbilityStart()
    {
        base.AbilityStart();
        AddActivator(this);
    }

    public override void Act()
    {
        base.Act();
        // One brood at a time: the button stays off until it hatches.
        AddDeactivator(this);
        // Runs on the animal, since this object may switch itself off (disableAbilityItself).
        animal.StartCoroutine(MakeChilds());
    }

    IEnumerator MakeChilds()
    {
        GamePrefabsSO prefabs = GamePrefabs.Prefabs;
        Vector3 position = animal.animalTransform.position;
        GameObject egg = null;
        if (prefabs.egg != null) egg = Instantiate(prefabs.egg, position, prefabs.egg.transform.rotation);
        if (prefabs.makeChildParticles != null)
        {
            Destroy(Instantiate(prefabs.makeChildParticles, position, prefabs.makeChildParticles.transform.rotation), hatchTime);
        }

        yield return new WaitForSeconds(hatchTime);

        if (egg != null) Destroy(egg);
        Bot prefab = prefabs.allies.Where(o => o.GetComponentInChildren<ChildAbility>() != null).ToArray().RandomItem();
        if (prefab == null)
        {
            Debug.LogError("Не найден союзник с ChildAbility!");
            RemoveDeactivator(this);
            yield break;
        }

        ParentAbility parent = GetAbility<ParentAbility>();
        for (int i = 0; i < childsCount; i++)
        {
            Bot child = Instantiate(prefab, animal.animalTransform.position.RandomizeXZ(1f, 2f), Quaternion.identity);
            ChildAbility childAbility = child.GetAbility<ChildAbility>();
            childAbility.parent = parent;
            parent.childs.Add(childAbility);
            child.GetAbility<AllyAbility>().SetAlly(animal);
        }
        RemoveDeactivator(this);
        Done?.Invoke();
    }
}
