/// <summary>
/// A layout's bar and the stat it shows (InterfaceChanger).
/// </summary>
[System.Serializable]
public class BarAbility
{
    public StatBar bar;
    public StatAbility ability;
}
