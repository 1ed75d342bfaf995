/*
 * Base class for Bot, Player and Mannequin. It gathers the Ability components under the object,
 * binds them to it and drives their start-up, gravity, map mark and collision callbacks. Awake
 * caches animators and physics components, computes size, builds the ability list, applies
 * optional sheet data and fills a type lookup. Start then selects the movement ability and starts
 * abilities. Outside the scene named "game", only CustomizeAbillity abilities are woken and
 * started, and the others have their GameObject deactivated. Unity collision and trigger messages
 * are forwarded to each entry of collisionCheckers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Animal : MonoBehaviour
{
    public enum Side
    {
        Ally,
        Neutral,
        Enemie
    }
    /// <summary>
    /// One row of the ability balance sheet. LoadCloudData matches name against ability GameObject
    /// names and passes the row to ApplyCloudData.
    /// </summary>
    [System.Serializable]
    public class CloudAbilitiesData
    {
        public string name;
        public float baseLevel;
        public float perLevelBonus;
        public float regeneration;
        public float perLevelRegenerationBonus;
    }

    /// <summary>Использовать данные из облака (лист по имени + Abilities) </summary>
    [Header("Использовать данные из облака (лист по имени + Abilities)")]
    public bool useCloudData = false;

    public Side side;

    /// <summary>
    /// Zero means CalculateSize derives it from the renderers; a nonzero inspector value is kept as
    /// is.
    /// </summary>
    public float size = 0;

    [HideInInspector]
    public List<Ability> abilities = new List<Ability>();

    /// <summary>
    /// Maps a type to one ability. It starts with the first ability of each exact type and grows as
    /// the lookup methods resolve subtype or nested-type queries.
    /// </summary>
    protected Dictionary<Type, Ability> abilitiesDictionary;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    internal List<Animator> animators;

    [HideInInspector]
    public Rigidbody rb;

    Collider collider;
    [HideInInspector]
    public CharacterController cc;
    public bool useGravity = true;
    [HideInInspector]
    public Transform animalTransform;
    public Vector3 gravity;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<Ability> collisionCheckers; 

    public GameObject mapMark;
    protected Transform mapMarkTransform;

    protected virtual void Awake()
    {
        animalTransform = transform;
        // Animators must be collected before CalculateSize, which scales the size by them.
        animators = new List<Animator>(GetComponentsInChildren<Animator>());
        rb = GetComponentInChildren<Rigidbody>();
        cc = GetComponent<CharacterController>();

        CalculateSize();
        InitializeAbilities();
    }

    protected virtual void Start()
    {
        bool inGame = SceneManager.GetActiveScene().name.Equals("game");
        collider = GetComponent<Collider>();

        if (inGame)
        {
            SetMoves();
        }

        foreach (var ability in abilities)
        {
            if (inGame || (ability is CustomizeAbillity))
            {
                ability.AbilityStart();
            }
        }

        if (mapMark != null)
        {         
            mapMarkTransform = mapMark.transform;
        }
    }

    /// <summary>
    /// With a ChangeMoveTypeAbility present, the first BaseMoveAbility in component order is
    /// switched to. Otherwise every move ability after the first deactivates itself through
    /// AddDeactivator.
    /// </summary>
    private void SetMoves()
    {
        List<BaseMoveAbility> moves = GetAbilities<BaseMoveAbility>();
        ChangeMoveTypeAbility changer = GetAbility<ChangeMoveTypeAbility>();
        if (changer != null)
        {
            changer.ChangeMoveType(moves[0]);
        }
        else
        {
            for (int i = 1; i < moves.Count; i++)
            {
                moves[i].AddDeactivator(moves[i]);
            }
        }
    }

    /// <summary>
    /// Example: renderers with bound diagonals 1.5 and 0.5 sum to 2, and one animator with
    /// localScale.x 2 makes size 4; each further animator multiplies again.
    /// </summary>
    protected virtual void CalculateSize()
    {
        if (size == 0)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                size += renderer.bounds.size.magnitude;
            }
            animators.ForEach(animator => size *= animator.transform.localScale.x);
        }
    }

    protected virtual void InitializeAbilities()
    {
        collisionCheckers = new List<Ability>();

        abilities = new List<Ability>(GetComponentsInChildren<Ability>());

        bool inGame = SceneManager.GetActiveScene().name.Equals("game");

        foreach (var ability in abilities)
        {
            // The back-reference is set before any AbilityAwake call runs.
            ability.animal = this;
        }

        if (useCloudData)
        {
            // A failed sheet load is only logged, and initialization continues with whatever
            // values the abilities already hold.
            try
            {
                LoadCloudData();
            }
            catch (Exception e)
            {
                Debug.Log("Данные из облака не подгружены! " + e);
            }
        }

        abilitiesDictionary = new Dictionary<Type, Ability>();
        foreach (var ability in abilities)
        {
            // Only the first ability of a given exact type is keyed; later duplicates are
            // reachable only through GetAbilities.
            if (!abilitiesDictionary.ContainsKey(ability.GetType()))
            {
                abilitiesDictionary.Add(ability.GetType(), ability);
            }
        }

        foreach (var ability in abilities)
        {
            if (inGame || (ability is CustomizeAbillity))
            {
                ability.AbilityAwake();
            }
            else
            {
                ability.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A miss on the exact type falls back to scanning the list in order. A failing cast throws and
    /// is skipped, and the first ability assignable to T is cached under typeof(T), so later calls
    /// for a base type return that subclass directly. No match returns null and is not cached, so
    /// the scan repeats on every such call.
    /// </summary>
    public T GetAbility<T>() where T : Ability
    {
        Ability tryAbility;
        if (abilitiesDictionary.TryGetValue(typeof(T), out tryAbility))
        {
            return tryAbility as T;
        }

        foreach (var ability in abilities)
        {
            try
            {
                var a = (T)ability;
                if (a != null)
                {
                    abilitiesDictionary.Add(typeof(T), a);
                    return a;
                }
            }
            catch (Exception)
            {

            }
        }
        return null;
    }

    /// <summary>
    /// When the type is not keyed, this finds the ability whose class declares it as a public
    /// nested type and caches that ability under it. GetNestedTypes with no flags returns public
    /// nested types only.
    /// </summary>
    public Ability GetAbility(Type abilityType)
    {
        Ability tryAbility;
        if (abilitiesDictionary.TryGetValue(abilityType, out tryAbility))
        {
            return tryAbility;
        }

        foreach (var ability in abilities)
        {
            try
            {
                List<Type> nestedTypes = new List<Type>(ability.GetType().GetNestedTypes());
                if (nestedTypes.Contains(abilityType))
                {
                    abilitiesDictionary.Add(abilityType, ability);
                    return ability;
                }
            }
            catch (Exception)
            {

            }
        }
        return null;
    }

    /// <summary>
    /// Nothing is cached: each call walks the whole list and returns every ability castable to T in
    /// component order, or an empty list.
    /// </summary>
    public List<T> GetAbilities<T>() where T : Ability
    {
        List<T> abilitiesList = new List<T>();
        foreach (var ability in abilities)
        {
            try
            {
                var a = (T)ability;
                if (a != null)
                {
                    abilitiesList.Add(a);
                }
            }
            catch (Exception)
            {

            }
        }
        return abilitiesList;
    }

    protected virtual void Update()
    {
        if (mapMark != null)
        {
            // The transform is cached here as well because a mark can be assigned after Start, as
            // Bot does when it creates its mark.
            if(mapMarkTransform == null)
            {
                mapMarkTransform = mapMark.transform;
            }
            mapMarkTransform.position = animalTransform.position.XZ(mapMarkTransform.position);
            mapMarkTransform.eulerAngles = animalTransform.eulerAngles.Y();
        }
    }

    protected virtual void FixedUpdate()
    {
        // CharacterController bodies get manual gravity; Rigidbody bodies only have the engine's
        // own gravity flag set.
        if (cc != null)
        {
            if (useGravity)
            {
                // Gravity builds up as a velocity while airborne and is cleared once grounded.
                gravity += Physics.gravity * Time.deltaTime;
                // Inside FixedUpdate, Time.deltaTime equals the fixed step. At 0.02 s the velocity
                // gains about 0.196 downward per step, and the first move drops about 0.004.
                if (cc.enabled)
                {
                    cc.Move(gravity * Time.deltaTime);
                }
                // isGrounded reflects the Move just made, so the reset follows landing. While the
                // controller is disabled only the Move is skipped, and the velocity keeps
                // accumulating.
                if (cc.isGrounded)
                {
                    gravity = Vector3.zero;
                }
            }
        }
        else if (rb != null)
        {
            rb.useGravity = useGravity;
        }
    }

    protected virtual void LoadCloudData()
    {
        // With no sheet id configured, nothing is loaded and nothing is logged.
        if (GameManager.balanceSheetId == null)
            return;
        // The sheet name is the object name without "(Clone)" plus "Abilities". Rows are matched
        // to abilities by GameObject name.
        CloudAbilitiesData[] cloudAbilitiesData = GoogleDataLoader.ReadSheet<CloudAbilitiesData>(GameManager.balanceSheetId, name.Replace("(Clone)", string.Empty) + "Abilities");
        if(cloudAbilitiesData == null)
        {
            Debug.Log("Ошибка загрузки абилок из облака");
            return;
        }
        foreach (var cloudAbilityData in cloudAbilitiesData)
        {
            // Find takes the first ability whose name matches; rows with no match are ignored.
            Ability ability = abilities.Find(o => o.name.Equals(cloudAbilityData.name));
            if (ability != null) ability.ApplyCloudData(cloudAbilityData);
        }
    }

    protected virtual void OnDestroy()
    {
        Destroy(mapMark);
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Destroyed entries compare equal to null under Unity's object equality and are skipped,
        // here and in each forwarding method below.
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnControllerColliderHit(hit);
            }
        }
    }

    protected virtual void OnCollisionEnter(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionEnter(col);
            }
        }
    }

    protected virtual void OnCollisionStay(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionStay(col);
            }
        }
    }

    protected virtual void OnCollisionExit(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionExit(col);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerEnter(col);
            }
        }
    }

    protected virtual void OnTriggerStay(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerStay(col);
            }
        }
    }

    protected virtual void OnTriggerExit(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerExit(col);
            }
        }
    }
}
