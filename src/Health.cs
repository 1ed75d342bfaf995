/*
 * Health is a stat that damage lowers. ApplyDamage subtracts the damage and raises Damaged, and
 * when Value drops to zero or below it calls Die. Die raises Death and puts the animal into a dead
 * state: animators are flagged dead, every ability gets this as a deactivator, the
 * CharacterController is disabled and the Rigidbody is frozen. Resurrect undoes the animator,
 * ability and Rigidbody changes and refills Value to maxValue.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "death")]
[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "die")]
[UsesAnimation("death", "", UsesAnimationAttribute.MoveType.All)]
[Prefix("Здоровье")]
public class Health : StatAbility {

    [Header("Health")]
    public AudioClip attackedSound;
    public AudioClip deathSound;

    public float lastDamage = 0f;

    public bool triggerColliderOnDeath = true;

    public event Action<Health, string> Death;
    public event Action<UnityEngine.Object, Health,string> Damaged;

    GetAllysAbility getAllysAbility;
    public override void AbilityStart() {
        base.AbilityStart();
        getAllysAbility = GetAbility<GetAllysAbility>();
    }

    /// <summary>
    /// Clears the dead flag, removes this deactivator from every ability and unfreezes movement
    /// apart from rotation. It expects a Rigidbody to still be on the animal.
    /// </summary>
    public void Resurrect() {
        foreach (var item in animal.animators) {
            item.SetBool("dead", false);
            item.SetTrigger("die");
        }
        foreach (var item in animal.abilities) {
            item.RemoveDeactivator(this);
        }

        Rigidbody rb = animal.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        Value = maxValue;
    }

    /// <summary>
    /// Нанести урон
    /// </summary>
    /// <returns>Если true, то этот удар стал смертельным</returns>
    public bool ApplyDamage(UnityEngine.Object source,string message, float damage, bool isAttack, bool playSound = true) {
        // A Value of exactly zero means the animal is already dead. So later hits report false,
        // and Die runs only once.
        if (Value == 0f)
            return false;
        Value -= damage;
        Damaged?.Invoke(source,this,message);
        lastDamage = Time.realtimeSinceStartup;
        // Only the hit that reaches zero or below returns true, and that hit plays no attacked
        // sound.
        if (Value <=0) {
            Die(message);
            return true;
        }
        else if (playSound) {
            if (isAttack && attackedSound!=null) {
                SoundManager.PlaySound(attackedSound, 1f, false, animal.animalTransform);
            }
        }
        return false;
    }

    /// <summary>
    /// Мгновенная смерть
    /// </summary>
    void Die(string message) {
        Death?.Invoke(this,message);
        if (deathSound != null) {
            SoundManager.PlaySound(deathSound, 1f, false, animal.animalTransform);
        }
        foreach (var item in animal.animators) {
            item.SetBool("dead", true);
            item.SetTrigger("die");
        }
        foreach (var item in animal.abilities) {
            item.AddDeactivator(this);
        }
        if (animal.cc != null) {
            animal.cc.enabled = false;
            // A non-player animal gets a CapsuleCollider the same size as its disabled
            // CharacterController, so the body still collides.
            if (!playerAbility) {
                CapsuleCollider col = animal.gameObject.AddComponent<CapsuleCollider>();
                col.height = animal.cc.height;
                col.center = animal.cc.center;
                col.radius = animal.cc.radius;
            }
        }


        Rigidbody rb = animal.GetComponent<Rigidbody>();
        if (rb) {
            rb.isKinematic = true;
        }
        // Unity defers Destroy to the end of the frame, so rb is still non-null on the next line
        // and its constraints are still set.
        if (triggerColliderOnDeath) {
            if (!playerAbility) {
                Destroy(rb);
            }
            if (rb != null)
                rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        else if (rb != null) {
            rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }
        // A player death ends the game. Other animals are scheduled for removal after 120 seconds
        // and are broken if they carry a Breakeable.
        if (playerAbility) {
            GameManager.Instance.Lose();
        }
        else {
            DestroyManager.Destroy(animal.gameObject, 120f, true);

            Breakeable breakeable = animal.GetComponent<Breakeable>();
            if (breakeable != null)
                breakeable.Break(Vector3.zero, float.PositiveInfinity);
        }
    }
}
