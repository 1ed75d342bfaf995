/*
 * Caches Animator parameter IDs so animation code can pass ints instead of hashing strings on each
 * call.
 */
using UnityEngine;

public static class AnimatorHashes
{
    public static int moveForward;
    public static int eating;
    public static int moveType;
    public static int rotate;

    public static int attack;
    public static int howl;
    public static int jump;
    public static int die;
    public static int specialAttack;

    /// <summary>
    /// Each field is hashed from its own name via nameof, so the matching Animator parameter must
    /// be named exactly like the field. This runs once, before the class is first used.
    /// </summary>
    static AnimatorHashes()
    {
        attack = Animator.StringToHash(nameof(attack));
        specialAttack = Animator.StringToHash(nameof(specialAttack));
        howl = Animator.StringToHash(nameof(howl));
        jump = Animator.StringToHash(nameof(jump));
        die = Animator.StringToHash(nameof(die));

        moveForward = Animator.StringToHash(nameof(moveForward));
        eating = Animator.StringToHash(nameof(eating));
        moveType = Animator.StringToHash(nameof(moveType));
        rotate = Animator.StringToHash(nameof(rotate));
    }
}
