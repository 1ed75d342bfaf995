using UnityEngine;

/// <summary>
/// Scene-wide game state: money, the map marks container, the lose screen and the game mode.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    // Id of the balance book; its local copy is Balance/<id>.json next to the program.
    public static string balanceSheetId = "balance";

    public Transform mapMarksContainer;
    public GameObject loseScreen;
    public int money;

    [SerializeField]
    bool angryAnimal;
    public bool IsAngryAnimal => angryAnimal;

    /// <summary>
    /// The player's death.
    /// </summary>
    public void Lose()
    {
        Debug.Log("Game lost");
        if (loseScreen != null) loseScreen.SetActive(true);
    }

    /// <summary>
    /// Pays the price and returns true only when there is enough money.
    /// </summary>
    public bool Buy(int price)
    {
        if (money < price) return false;
        money -= price;
        return true;
    }
}
