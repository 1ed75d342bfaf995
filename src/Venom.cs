/*
 * Venom is a poison stat bar. All of its behavior comes from StatAbility.
 */
using UnityEngine;

[Prefix("Бар яда", null)]
[RequiredAbility(typeof(PoisonAttack))]
public class Venom : StatAbility {
}
