/*
 * Delays the destruction of Unity objects through one shared scene component. The component keeps
 * a list of pending entries, and each entry owns the coroutine that times it. Callers use the
 * static Destroy, Cancel and RefreshTimer, which reach the instance found or created on demand.
 * When the timer ends, a GameObject is untagged, loses its Food, and sinks with its colliders as
 * triggers before it is removed. Other objects are destroyed at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyManager : MonoBehaviour
{
    private static DestroyManager instance;
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    private List<ObjectToDestroy> objects;

    /// <summary>
    /// Uses the component already in the scene, or creates a GameObject that carries one. Awake
    /// runs as the component is added, so objects is ready before any call.
    /// </summary>
    private static DestroyManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<DestroyManager>();
                if (instance == null)
                {
                    instance = new GameObject("DestroyManager", typeof(DestroyManager)).GetComponent<DestroyManager>();
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (objects == null)
        {
            objects = new List<ObjectToDestroy>();
        }
    }

    public static void Destroy(Object target, float delay = 0, bool fallOnGround = false)
    {
        Instance.DestroyNotStatic(target, delay, fallOnGround);
    }

    public static void Cancel(Object target)
    {
        Instance.CancelNotStatic(target);
    }

    public static void RefreshTimer(Object target)
    {
        Instance.RefreshTimerNotStatic(target);
    }

    /// <summary>
    /// Restarts the countdown with the entry's stored timer and turns falling off, so the wait is
    /// plain. Targets that are not registered are ignored.
    /// </summary>
    private void RefreshTimerNotStatic(Object target)
    {
        var entry = objects.Find(x =>
        {
            return x.target == target;
        });
        if (entry != null)
        {
            entry.fallOnGround = false;
            if (entry.coroutine != null)
            {
                StopCoroutine(entry.coroutine);
            }
            entry.coroutine = StartCoroutine(DestroyCoroutine(entry));
        }
    }

    /// <summary>
    /// Stops the pending countdown and forgets the entry, leaving the target alive.
    /// </summary>
    private void CancelNotStatic(Object target)
    {
        var entry = objects.Find(x =>
        {
            return x.target == target;
        });
        if (entry != null)
        {
            StopCoroutine(entry.coroutine);
            objects.Remove(entry);
        }
    }

    private void DestroyNotStatic(Object target, float delay, bool fallOnGround)
    {
        ObjectToDestroy objectToDestroy = objects.Find(o => {
            return o.target == target;
        });

        // A target appears in objects at most once. A repeat call only updates timer and
        // fallOnGround. The fall points stay the ones found when the entry was created.
        if(objectToDestroy == null)
        {
            objectToDestroy = new ObjectToDestroy(target, delay, fallOnGround);
            objects.Add(objectToDestroy);
        }
        else
        {
            objectToDestroy.timer = delay;
            objectToDestroy.fallOnGround = fallOnGround;
        }

        if(objectToDestroy.coroutine != null)
        {
            StopCoroutine(objectToDestroy.coroutine);
        }
        objectToDestroy.coroutine = StartCoroutine(DestroyCoroutine(objectToDestroy));
    }

    private IEnumerator DestroyCoroutine(ObjectToDestroy entry)
    {
        float fallDistance = Vector3.Distance(entry.fallStartPos, entry.fallYPos);

        // A fallYPos of zero means no ground was found. Falling therefore needs a nonzero point, a
        // nonzero distance, the flag and a nonzero timer.
        if (fallDistance > 0 && entry.fallYPos != Vector3.zero && entry.fallOnGround && entry.timer != 0)
        {
            Transform targetTransform = (entry.target as GameObject).transform;
            float elapsed = 0;

            while (elapsed < entry.timer)
            {
                elapsed += Time.deltaTime;

                // Progress grows with the square of elapsed time, and Lerp clamps it at 1. With
                // gravity -9.81 and a distance of 4.905, progress is 2·elapsed², which reaches the
                // ground at about 0.71 s. The loop still runs for the whole timer.
                float progress = -Physics.gravity.y * elapsed * elapsed / fallDistance;

                Vector3 lerpingPos = Vector3.Lerp(entry.fallStartPos, entry.fallYPos, progress);
                
                if (targetTransform)
                {
                    targetTransform.position = lerpingPos;
                }

                yield return 0;
            }
        }
        else
        {
            yield return new WaitForSeconds(entry.timer);
        }

        // Once the entry is removed, Cancel and RefreshTimer no longer see it, so the sinking
        // cannot be stopped.
        objects.Remove(entry);

        GameObject go = entry.target as GameObject;

        entry.coroutine = null;

        if (go != null)
        {
            go.tag = "Untagged";

            Food food = go.GetComponentInChildren<Food>();
			if (food != null)
			{
				// This call resolves to this class's static Destroy. The Food component therefore
				// gets its own zero-delay entry and is destroyed by Object.Destroy.
				Destroy(food);
			}
			StartCoroutine(GoToGround(entry));
        }
        else
        {
            Object.Destroy(entry.target);
        }
    }

    /// <summary>
    /// Sinks the object at 0.3 units per second until t has dropped by 2, which takes about 6.7
    /// seconds. The triggers let it pass through the ground.
    /// </summary>
    private IEnumerator GoToGround(ObjectToDestroy entry)
    {
        Transform tr = (entry.target as GameObject).transform;
        Collider[] colliders = tr.GetComponentsInChildren<Collider>();

        foreach (Collider c in colliders)
        {
            c.isTrigger = true;
        }

        float t = 0;

        Vector3 down = Vector3.down;
        while (t > -2)
        {
            float delta = Time.deltaTime * 0.3f;
            if (tr != null)
            {
                tr.position += down * delta;
            }
            else
            {
                t = -2;
            }
            t -= delta;
            yield return 0;
        }

        Object.Destroy(entry.target);
    }

    [System.Serializable]
    public class ObjectToDestroy
    {
        [SerializeField]
        public float timer = 0;
        public Object target;
        public Coroutine coroutine;
        public bool fallOnGround = false;
        public Vector3 fallStartPos;
        public Vector3 fallYPos;

        /// <summary>
        /// Casts a radius-1 sphere down from one unit above the object, up to 100 units, against
        /// the fall mask and ignoring triggers. A hit within 0.1 of the origin is rejected, because
        /// a zero fallYPos means no ground. Any miss turns falling off.
        /// </summary>
        public ObjectToDestroy(Object target, float delay, bool fallOnGround)
        {
            this.target = target;
            this.timer = delay;
            this.fallOnGround = fallOnGround;

            if (fallOnGround)
            {
                GameObject go = target as GameObject;
                if (go != null)
                {
                    fallStartPos = go.transform.position;
                    Ray ray = new Ray(fallStartPos + Vector3.up, Vector3.down);
                    RaycastHit hit;

                    if (Physics.SphereCast(ray, 1, out hit, 100, GamePrefabs.Prefabs.onDeathFallLayerMask.value, QueryTriggerInteraction.Ignore))
                    {
                        if (Vector3.Distance(hit.point, Vector3.zero) > 0.1f)
                        {
                            fallYPos = hit.point;
                        }
                        else
                        {
                            this.fallOnGround = false;
                        }
                    }
                    else
                    {
                        this.fallOnGround = false;
                    }
                }
                else
                {
                    this.fallOnGround = false;
                }
            }
        }
    }
}
