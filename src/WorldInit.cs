/*
 * Sets up a scene on load, then removes itself. It reads the local balance file when play starts
 * on a scene other than the first and nothing was fetched. It then instantiates the scene prefabs,
 * the persistent prefabs not yet spawned, and one entry picked from randomSpawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldInit : MonoBehaviour
{

    /// <summary>
    /// Static, so it survives scene loads; it stores prefab references rather than instances, so
    /// each persistent prefab is spawned only once per run of the game.
    /// </summary>
    public static List<GameObject> instantiatedObjects;


    public GameObject[] prefabs;
    public GameObject[] dontDestroyOnLoadPrefabs;
    public GameObject[] randomSpawn;

    private void Awake()
    {

        if (SceneManager.GetActiveScene().buildIndex != 0 && !BalanceSheetLoader.isCurrentFetched)
        {
            Debug.Log("Запуск не с первой сцены. Загружается локальный файл баланса " + GameManager.balanceSheetId);
            GoogleSheetDownloader.Instance.ReadBookFromFile(GameManager.balanceSheetId, (check) =>
            {

            });
        }

        if (instantiatedObjects == null)
        {
            instantiatedObjects = new List<GameObject>();
        }

        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i] != null)
            {
                Instantiate(prefabs[i]);
            }
        }

        for (int i = 0; i < dontDestroyOnLoadPrefabs.Length; i++)
        {
            if (!instantiatedObjects.Contains(dontDestroyOnLoadPrefabs[i]))
            {
                GameObject go = Instantiate(dontDestroyOnLoadPrefabs[i]);
                DontDestroyOnLoad(go);
                instantiatedObjects.Add(dontDestroyOnLoadPrefabs[i]);
            }
        }






        if (randomSpawn != null && randomSpawn.Length > 0)
        {
            GameObject goRandom = randomSpawn.RandomItem();
            if (goRandom != null)
            {
                Instantiate(goRandom);
            }
        }

        // Removes only this component, not its GameObject, so Awake runs once for this object.
        Destroy(this);
    }

    bool Contains(int[] array, int number)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == number)
            {
                return true;
            }
        }
        return false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
