/// <summary>
/// Marks a venomous attack (Venom requires it); only its type is used.
/// </summary>
[Prefix("Ядовитая атака", "Poison attack")]
public class PoisonAttack : Ability
{
}
