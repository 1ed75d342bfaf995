/// <summary>
/// Spawns each GameItem's prefabs at its marked points on Awake, then every 0.5 s checks for
/// destroyed spawns.
/// </summary>
public class GamePrefabs : UnityEngine.MonoBehaviour
{
    private static GamePrefabs instance;

    [UnityEngine.SerializeField]
    private GamePrefabsSO prefabs;

    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = UnityEngine.Object.FindObjectOfType<GamePrefabs>();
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

    public System.Collections.Generic.List<GameItem> items;

    [System.Serializable]
    public class GameItem
    {
        public string name;
        public bool spawn = true;
        [Prefix("Тэг для спауна", "Выставляется при спауне объекта. Не изменяет тэг, если строка пуста.", PrefixAttribute.PrefixType.Show)]
        public string tag;
        public System.Collections.Generic.List<UnityEngine.Object> items;
        [Prefix("Контейнер точек", null, PrefixAttribute.PrefixType.Show)]
        public UnityEngine.Transform pointsContainer;
        [UnityEngine.HideInInspector]
        public UnityEngine.Transform container;
        [UnityEngine.HideInInspector]
        public UnityEngine.Transform[] points;
        [Prefix("Спаун сразу по всем точкам", null, PrefixAttribute.PrefixType.Show)]
        public bool spawnAll = true;
        [Prefix("Количество элементов для спауна", null, PrefixAttribute.PrefixType.Show)]
        public int spawnCount = 0;
        [Prefix("Случайный поворот по Y", null, PrefixAttribute.PrefixType.Show)]
        public bool randomYRotation = true;
        [Prefix("Поддерживать количество", null, PrefixAttribute.PrefixType.Show)]
        public bool keepCount = false;

        /// <summary>
        /// The first call creates the container and the free-point list; later calls reuse them and
        /// only refresh points from pointsContainer.
        /// </summary>
        public void Spawn()
        {
            points = pointsContainer.Childs();

            if (container == null)
            {
                container = new UnityEngine.GameObject(name).transform;
                container.parent = GamePrefabs.Instance.transform;
                freePoints = new System.Collections.Generic.List<UnityEngine.Transform>(points);
                spawned = new System.Collections.Generic.List<Spawned>();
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
                // Points are drawn at random from the free list, and SpawnItem removes each used
                // point, so spawnCount should not exceed the number of free points.
                for (int i = 0; i < spawnCount; i++)
                {
                    SpawnItem(freePoints.RandomItem());
                }
            }
        }

        private void SpawnItem(UnityEngine.Transform point)
        {
            UnityEngine.Quaternion rotation = randomYRotation ? QuaternionExtensions.RandomYRotation() : point.rotation;
            UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(items.RandomItem(), point.position, rotation) as UnityEngine.GameObject;
            instance.transform.parent = container;
            // An empty tag leaves the prefab's own tag unchanged.
            if (!string.Equals(tag, string.Empty))
            {
                instance.tag = tag;
            }
            spawned.Add(new Spawned(instance, point));
            freePoints.Remove(point);            
        }

        /// <summary>
        /// Returns null if the chosen prefab has no TSpawned component at its root.
        /// </summary>
        public TSpawned CreateNewWithParent<TSpawned>(UnityEngine.Transform parent) where TSpawned : UnityEngine.MonoBehaviour
        {
            UnityEngine.Quaternion rotation = randomYRotation ? QuaternionExtensions.RandomYRotation() : UnityEngine.Quaternion.identity;

            UnityEngine.GameObject go = UnityEngine.Object.Instantiate(items.RandomItem(), parent) as UnityEngine.GameObject;
            TSpawned result = go.GetComponent<TSpawned>();
            go.transform.localRotation = rotation;
            go.transform.localPosition = UnityEngine.Vector3.zero;
            if (!string.Equals(tag, string.Empty))
            {
                go.tag = tag;
            }

            return result;
        }

        public TSpawned CreateNewWithParent<TSpawned>(UnityEngine.Transform parent, UnityEngine.Vector3 localPosition) where TSpawned : UnityEngine.MonoBehaviour
        {
            TSpawned result = CreateNewWithParent<TSpawned>(parent);
            // Adds to the zero local position set by the overload above, so it ends up exactly at
            // localPosition.
            result.transform.localPosition += localPosition;

            return result;
        }

        private System.Collections.Generic.List<Spawned> spawned;

        /// <summary>
        /// Checks one entry per call, so a full pass takes about Count × 0.5 s; the decrement after
        /// removal keeps the next entry from being skipped.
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
                    // The replacement is chosen before the freed point is added back, so it never
                    // reuses the point that was just freed.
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

        private System.Collections.Generic.List<UnityEngine.Transform> freePoints;

        private int checkIndex = 0;

        public class Spawned
        {
            public UnityEngine.GameObject go;
            public UnityEngine.Transform point;

            public Spawned(UnityEngine.GameObject go, UnityEngine.Transform point)
            {
                this.go = go;
                this.point = point;
            }
        }
    }

    private UnityEngine.YieldInstruction checkWait = new UnityEngine.WaitForSeconds(0.5f);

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
        // Car waypoints are read only in the scene named "game".
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game"))
        {
            if (prefabs.carPointsContainer != null)
            {
                prefabs.carPoints = prefabs.carPointsContainer.Childs();
            }
        }
        StartCoroutine(CheckPrefabs());
    }

    private System.Collections.IEnumerator CheckPrefabs()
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
    /// Returns the first match that casts to T, searching items in list order.
    /// </summary>
    public T Find<T>(System.Predicate<UnityEngine.Object> match) where T : UnityEngine.Object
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

    public System.Collections.Generic.List<UnityEngine.Object> FindAll(System.Predicate<UnityEngine.Object> match)
    {
        System.Collections.Generic.List<UnityEngine.Object> result = new System.Collections.Generic.List<UnityEngine.Object>();

        foreach (GameItem item in items)
        {
            result.AddRange(item.items.FindAll(match));
        }

        return result;
    }
}
