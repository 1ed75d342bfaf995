using System.Collections.Generic;
using UnityEngine;

[Prefix("Родитель", "Parent")]
public class ParentAbility : Ability
{
    public List<ChildAbility> childs = new List<ChildAbility>();

    /// <summary>
    /// Every child grows up to full size and stops being a child; the list is then cleared.
    /// </summary>
    public void GrowChilds()
    {
        GameObject particles = GamePrefabs.Prefabs.childGrowUpParticles;
        foreach (ChildAbility child in childs)
        {
            // Children killed meanwhile are skipped.
            if (child == null) continue;
            Transform childTransform = child.animal.animalTransform;
            if (particles != null)
            {
                Destroy(Instantiate(particles, childTransform.position, particles.transform.rotation), 5f);
            }
            // ChildAbility.OnDeactivate hands the animal back to its AllyAbility.
            child.AddDeactivator(this);
            childTransform.localScale = Vector3.one;
        }
        childs.Clear();
    }
}
