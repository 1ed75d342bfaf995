/*
 * Spawns configured prefabs at scene points and keeps track of them. Awake spawns every enabled
 * GameItem. Every half second, CheckPrefabs lets each GameItem examine one of its spawned objects,
 * free the point of a destroyed one, and optionally respawn to keep the count. The static Prefabs
 * exposes the shared GamePrefabsSO asset, and Find and FindAll search the prefab lists of all
 * GameItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;

    [SerializeField]
    private GamePrefabsSO prefabs;

    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    public static GamePrefabsSO Prefabs
    {
        get
        {
            return Instance.prefabs;
        }
    }

    public List<GameItem> items;

    [System.Serializable]
    public class GameItem
    {
        public string name;
        public bool spawn = true;
        [Prefix("Тэг для спауна", "Выставляется при спауне объекта. Не изменяет тэг, если строка пуста.", PrefixAttribute.PrefixType.Show)]
        public string tag;
        public List<Object> items;
        [Prefix("Контейнер точек", null, PrefixAttribute.PrefixType.Show)]
        public Transform pointsContainer;
        [HideInInspector]
        public Transform container;
        [HideInInspector]
        public Transform[] points;
        [Prefix("Спаун сразу по всем точкам", null, PrefixAttribute.PrefixType.Show)]
        public bool spawnAll = true;
        [Prefix("Количество элементов для спауна", null, PrefixAttribute.PrefixType.Show)]
        public int spawnCount = 0;
        [Prefix("Случайный поворот по Y", null, PrefixAttribute.PrefixType.Show)]
        public bool randomYRotation = true;
        [Prefix("Поддерживать количество", null, PrefixAttribute.PrefixType.Show)]
        public bool keepCount = false;

        public void Spawn()
        {
            // Points are read from pointsContainer on every call. The container, freePoints and
            // spawned are created only on the first call and reused afterwards.
            points = pointsContainer.Childs();

            if (container == null)
            {
                container = new GameObject(name).transform;
                container.parent = GamePrefabs.Instance.transform;
                freePoints = new List<Transform>(points);
                spawned = new List<Spawned>();
            }

            if (spawnAll)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    SpawnItem(points[i]);
                }
            }
            else
            {
                // Each random pick is taken from freePoints, which SpawnItem shrinks as it uses
                // points.
                for (int i = 0; i < spawnCount; i++)
                {
                    SpawnItem(freePoints.RandomItem());
                }
            }
        }

        private void SpawnItem(Transform point)
        {
            Quaternion rotation = randomYRotation ? QuaternionExtensions.RandomYRotation() : point.rotation;
            GameObject instance = Object.Instantiate(items.RandomItem(), point.position, rotation) as GameObject;
            instance.transform.parent = container;
            // An empty tag leaves the prefab's own tag in place.
            if (!string.Equals(tag, string.Empty))
            {
                instance.tag = tag;
            }
            spawned.Add(new Spawned(instance, point));
            freePoints.Remove(point);            
        }

        /// <summary>
        /// Instantiates a random prefab under parent at the local origin and returns its TSpawned
        /// component, which may be null. The rotation is a random Y rotation, or the identity.
        /// </summary>
        public TSpawned CreateNewWithParent<TSpawned>(Transform parent) where TSpawned : MonoBehaviour
        {
            Quaternion rotation = randomYRotation ? QuaternionExtensions.RandomYRotation() : Quaternion.identity;

            GameObject go = Object.Instantiate(items.RandomItem(), parent) as GameObject;
            TSpawned result = go.GetComponent<TSpawned>();
            go.transform.localRotation = rotation;
            go.transform.localPosition = Vector3.zero;
            if (!string.Equals(tag, string.Empty))
            {
                go.tag = tag;
            }

            return result;
        }

        public TSpawned CreateNewWithParent<TSpawned>(Transform parent, Vector3 localPosition) where TSpawned : MonoBehaviour
        {
            TSpawned result = CreateNewWithParent<TSpawned>(parent);
            // The offset is added after the position has been zeroed.
            result.transform.localPosition += localPosition;

            return result;
        }

        private List<Spawned> spawned;

        /// <summary>
        /// Checks one entry per call, in round-robin order. When the index passes the end, the call
        /// only resets the index to 0. A destroyed entry is removed and the index is held, so the
        /// entry that shifts into its place is checked next.
        /// </summary>
        public void CheckSpawned()
        {
            if (checkIndex >= spawned.Count || checkIndex < 0)
            {
                checkIndex = 0;
            }
            else
            {
                if (spawned[checkIndex].go == null)
                {
                    // The respawn runs before the vacated point is freed, so that point cannot be
                    // chosen in the same call.
                    if((keepCount && freePoints.Count > 0))
                    {
                        SpawnItem(freePoints.RandomItem());
                    }
                    freePoints.Add(spawned[checkIndex].point);
                    spawned.RemoveAt(checkIndex);
                    checkIndex--;
                }
                checkIndex++;
            }
        }

        private List<Transform> freePoints;

        private int checkIndex = 0;

        public class Spawned
        {
            public GameObject go;
            public Transform point;

            public Spawned(GameObject go, Transform point)
            {
                this.go = go;
                this.point = point;
            }
        }
    }

    private YieldInstruction checkWait = new WaitForSeconds(0.5f);

    private void Awake()
    {
        foreach (GameItem item in items)
        {
            if (item.spawn)
            {
                item.Spawn();
            }
        }
    }

    private void Start()
    {
        // Car points are filled only in the scene named game.
        if (SceneManager.GetActiveScene().name.Equals("game"))
        {
            if (prefabs.carPointsContainer != null)
            {
                prefabs.carPoints = prefabs.carPointsContainer.Childs();
            }
        }
        StartCoroutine(CheckPrefabs());
    }

    private IEnumerator CheckPrefabs()
    {
        while (true)
        {
            yield return checkWait;
            foreach (GameItem item in items)
            {
                if (item.spawn)
                {
                    item.CheckSpawned();
                }
            }
        }
    }

    /// <summary>
    /// Returns the first match cast to T. Within each GameItem, only the first match is tried, and
    /// when that match is not a T the search moves on to the next GameItem.
    /// </summary>
    public T Find<T>(System.Predicate<Object> match) where T : Object
    {
        foreach (GameItem item in items)
        {
            T result = item.items.Find(match) as T;
            if (result)
            {
                return result;
            }
        }
        return null;
    }

    public List<Object> FindAll(System.Predicate<Object> match)
    {
        List<Object> result = new List<Object>();

        foreach (GameItem item in items)
        {
            result.AddRange(item.items.FindAll(match));
        }

        return result;
    }
}
