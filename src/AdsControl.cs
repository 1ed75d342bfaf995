/*
 * Decides when a fullscreen ad is shown after the player dies, and pauses interval ads after
 * damage. Start hooks the player's Health events directly. If the player does not exist yet, a
 * coroutine polls once per second and hooks them when the player appears. On death, a loss counter
 * kept in PlayerPrefs and the time since Start decide whether IntervalFullscreenAds.Show runs.
 * Each damage event holds interval ads for ten seconds. Instance finds or creates the component,
 * and Awake deactivates any second copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsControl : MonoBehaviour
{
    private static AdsControl _instance;
    /// <summary>
    /// Resolves the singleton lazily: first an existing scene component, otherwise a new GameObject
    /// carrying one, so the getter returns a component even when none was placed in the scene.
    /// </summary>
    public static AdsControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsControl>();

                if (_instance == null)
                {
                    var instanceGo = new GameObject("AdsControl", typeof(AdsControl));
                    _instance = instanceGo.GetComponent<AdsControl>();
                }
            }
            return _instance;
        }
    }

    public static float lastFreeModeAds = 0;

    public Health playerHealth;

    Coroutine subscribeCoroutine;

    private float startUnscaledTime;
    private int countUpgrades = 0;
    private int countPauses = 0;

    /// <summary>
    /// Backed by PlayerPrefs rather than a field, so the count survives reloads and sessions; a
    /// missing key reads as 0.
    /// </summary>
    private int CountWinLose
    {
        set
        {
            PlayerPrefs.SetInt("countWinLose", value);
        }

        get
        {
            return PlayerPrefs.GetInt("countWinLose");
        }
    }

    [Header("Использовать рекламу с условием по последнему урону")]
    [SerializeField]
    private bool useLastDamageAds = true;
    [SerializeField]
    private bool freeModeOnly = true;


    [Header("Использовать рекламу 'Каждый K проигрыш (но, если уровень длится дольше N секунд - показ по окончанию, независимо от этой схемы)'")]
    [SerializeField]
    private bool everyNLose = true;
    [SerializeField]
    private int requiredKLoseCount = 2;
    [SerializeField]
    private float secondsN = 180;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            gameObject.SetActive(false);
        }
        lastFreeModeAds = Time.realtimeSinceStartup;
    }

    void Start()
    {
        startUnscaledTime = Time.unscaledTime;

        if (!playerHealth && Player.Instance)
        {
            playerHealth = Player.Instance.GetAbility<Health>();
        }

        if (playerHealth)
        {
            playerHealth.Death += OnPlayerDeath;
            playerHealth.Damaged += PlayerDamaged;
        }
        else
        {
            if (subscribeCoroutine != null)
            {
                StopCoroutine(subscribeCoroutine);
            }
            // Any earlier polling coroutine is stopped first, so only one can be waiting to
            // subscribe.
            subscribeCoroutine = StartCoroutine(SubscribeToPlayerHealth());
        }
    }

    IEnumerator SubscribeToPlayerHealth()
    {
        while (!Player.Instance)
        {
            yield return new WaitForSeconds(1f);
        }
        playerHealth = Player.Instance.GetAbility<Health>();
        if (playerHealth)
        {
            playerHealth.Death += OnPlayerDeath;
            playerHealth.Damaged += PlayerDamaged;
        }
    }

    private void PlayerDamaged(UnityEngine.Object source, Health health, string message)
    {
        if (IntervalFullscreenAds.Instance)
        {
            IntervalFullscreenAds.Instance.HoldIntervalAdsForSeconds(10f);
        }
    }

    void OnPlayerDeath(Health health, string source)
    {
        if (AppMetricaControl.Instance != null)
        {
            AppMetricaControl.Instance.pSetEventKeyVal("Death", source);
        }
        if (everyNLose)
        {
            CountWinLose = CountWinLose + 1;
            // With requiredKLoseCount 2, the first death stores 1 and 1+1 > 2 fails. The second
            // stores 2 and 2+1 > 2 passes, so the ad shows and the count resets to 0. A level
            // running longer than secondsN unscaled seconds since Start shows the ad on any death.
            if ((Time.unscaledTime - startUnscaledTime > secondsN) || (CountWinLose + 1 > requiredKLoseCount))
            {
                if (IntervalFullscreenAds.Instance)
                {
                    IntervalFullscreenAds.Instance.Show("lose");
                }
                CountWinLose = 0;
            }
        }
        else
        {
            if (IntervalFullscreenAds.Instance)
            {
                IntervalFullscreenAds.Instance.Show("lose");
            }
        }        
    }
}
