/*
 * Drives movement each refresh. Act fills moveDirection from the player joystick or from bot
 * steering, then the subclass's Move applies it and UpdateAnimator feeds the animators. Speed is
 * scaled by speedMultiplier, which is the product of the multipliers registered per source object.
 * Update separately estimates speed from the change in position and uses it to start, pause or
 * resume a looping move sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[TargetRefresh(refreshType = RefreshMask.FixedUpdate)]
public abstract class BaseMoveAbility : PassiveAbility
{
    [Header("Base Move")]
    public float moveSpeed = 1f;
    public float rotateSpeed = 90f;
    public Vector3 moveDirection;
    public float speedMultiplier { get; private set; }

    public AudioClip moveSound;
    Audio moveSoundAudio;
    float velocity;
    Vector3 lastPosition;

    protected PathFindAbility pathFindAbility;

    protected Dictionary<UnityEngine.Object, float> multipliersDictionary;

    Transform transform;

    public override void AbilityAwake()
    {
        // Caches the component transform in a private field that hides the inherited property
        // inside this class.
        transform = base.transform;

        base.AbilityAwake();
        multipliersDictionary = new Dictionary<UnityEngine.Object, float>();
        speedMultiplier = 1f;

        // Only bots get a PathFindAbility; for the player it stays null, so bot steering must
        // never run for a player.
        if (!playerAbility) pathFindAbility = GetAbility<PathFindAbility>();
    }

    public void AddMultiplier(UnityEngine.Object source, float multiplier)
    {
        if (multipliersDictionary.ContainsKey(source)) multipliersDictionary[source] = multiplier;
        else multipliersDictionary.Add(source, multiplier);
        // The product is rebuilt from scratch on every call, so replacing a source's value takes
        // effect; e.g. sources at 0.5 and 2 give 1. Entries are never removed here, so a value of
        // 1 cancels a source's effect.
        speedMultiplier = 1f;
        foreach (var m in multipliersDictionary) speedMultiplier *= m.Value;
    }

    public override void Act()
    {
        base.Act();
        if (playerAbility) CastPlayerJoystick();
        else CastBotMovement();
        Move();
        UpdateAnimator();
    }

    protected abstract void CastPlayerJoystick();
    protected abstract void CastBotMovement();
    protected abstract void Move();

    protected virtual void UpdateAnimator()
    {
        foreach (Animator anim in animal.animators)
        {
            // While turning hard (|x| > 0.3) the stored value carries an extra 0.3. It is taken
            // off before lerping toward z and added back afterwards; e.g. stored 0.8 and x = 0.5
            // lerps from 0.5 toward z, then adds 0.3.
            float moveForwardVal = Mathf.Lerp(anim.GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f), moveDirection.z, Time.deltaTime * 12f);
            anim.SetFloat("moveForward", moveForwardVal + (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f));
            anim.SetFloat("rotate", moveDirection.x);
        }
    }

    protected virtual void Update()
    {
        if (moveSound != null)
        {
            // Distance moved since the last frame divided by refreshTime. Above 0.8 the sound
            // plays, below 0.3 it pauses, and in between it keeps its current state.
            velocity = (Vector3.Distance(lastPosition, animal.animalTransform.position) / refreshTime);
            if (velocity > 0.8f)
            {
                // A new looping sound attached to the animal is started when none exists yet or
                // its audio source is gone.
                if (moveSoundAudio == null || moveSoundAudio.audioSource == null)
                {
                    int id = SoundManager.PlaySound(moveSound, 1f, true, animal.animalTransform);
                    moveSoundAudio = SoundManager.GetSoundAudio(id);
                }
                if (moveSoundAudio.paused) moveSoundAudio.Resume();
            }
            else if (velocity < 0.3f && moveSoundAudio != null && moveSoundAudio.audioSource != null) moveSoundAudio.Pause();
        }
        lastPosition = animal.animalTransform.position;
    }
}
