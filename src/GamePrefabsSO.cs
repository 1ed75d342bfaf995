/*
 * Asset, made from the create menu, that holds prefabs and settings shared across the game and is
 * read through GamePrefabs.Prefabs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GamePrefabs", menuName = "Game prefabs")]
public class GamePrefabsSO : ScriptableObject
{
    [Prefix("Префабы союзников", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(GetAllysAbility), typeof(SpawnAlliesAbility), typeof(MakeChildAbility))]
    public Bot[] allies;
    [Prefix("Партиклы создания детей", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(MakeChildAbility))]
    public GameObject makeChildParticles;

    [Prefix("Префаб яйца", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(MakeChildAbility))]
    public GameObject egg;

    [Prefix("Партиклы роста детей", null, PrefixAttribute.PrefixType.Show)]
    public GameObject childGrowUpParticles;

    [Prefix("Использовать кровь", null, PrefixAttribute.PrefixType.Show)]
    public bool useBlood;
    [Prefix("Партиклы крови", null, PrefixAttribute.PrefixType.Show)]
    public GameObject[] bloodParticles;
    [Prefix("Метка карты", null, PrefixAttribute.PrefixType.Show)]
    public GameObject mapMark;
    [Prefix("Камера для магазина", null, PrefixAttribute.PrefixType.Show)]
    public GameObject mannequinCamera;
    [Prefix("Бар здоровья противников", null, PrefixAttribute.PrefixType.Show)]
    public Canvas canvasHealthBar;
    /// <summary>
    /// DestroyManager sphere-casts against these layers to find where a dying object falls.
    /// </summary>
    [Prefix("Маска для падений объектов", null, PrefixAttribute.PrefixType.Show)]
    public LayerMask onDeathFallLayerMask;
    [Prefix("Контейнер вейпоинтов автомобилей", null, PrefixAttribute.PrefixType.Show)]
    public Transform carPointsContainer;
    /// <summary>
    /// Filled at runtime from carPointsContainer by GamePrefabs.Start, and only in the scene named
    /// game.
    /// </summary>
    public Transform[] carPoints;
}
