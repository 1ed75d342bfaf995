/*
 * Calls Act repeatedly while the ability is active, using one coroutine chosen by type on
 * activation: every frame, every physics step, or every refreshTime seconds. The per-frame and
 * per-step modes overwrite refreshTime with the frame or fixed delta, so Act can scale by it; the
 * timed mode keeps the configured interval. A nonzero delay postpones the next Act.
 */
using System.Collections;
using UnityEngine;

public abstract class PassiveAbility : Ability
{
    public enum RefreshType
    {
        /// <summary>
        /// Values are single bits. The switch in OnActivate matches single values only, and None,
        /// OnActivate and OnDeactivate start no loop.
        /// </summary>
        None = 1 << 0,
        Update = 1 << 1,
        FixedUpdate = 1 << 2,
        TimedDelay = 1 << 3,
        OnActivate = 1 << 4,
        OnDeactivate = 1 << 5
    }

    [HideInInspector]public RefreshType type;
    [Header("Passive")]
    public float refreshTime;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]public float delay;

    Coroutine mainCoroutine;

    #region IEnumerators

    private IEnumerator UpdateCoroutine()
    {
        while (active)
        {
            // Yielding 0 waits one frame.
            yield return 0;
            if (delay != 0f)
            {
                yield return Delay();
            }
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    private IEnumerator FixedUpdateCoroutine()
    {
        while (active)
        {
            yield return new WaitForFixedUpdate();
            if (delay != 0f)
            {
                yield return Delay();
            }
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    private IEnumerator TimedCoroutine()
    {
        while (active)
        {
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0f)
            {
                yield return Delay();
            }
            Act();
        }
    }

    private IEnumerator Delay()
    {
        if (delay > 0f)
        {
            // The delay waited is snapshotted and only that amount is subtracted, so delay added
            // during the wait stays; e.g. 1 plus 0.5 added meanwhile leaves 0.5 for the next pass.
            // A negative delay is reset to zero without waiting.
            float tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        }
        else if (delay < 0f) delay = 0f;
    }

    #endregion

    protected override void OnActivate()
    {
        base.OnActivate();
        // Stopping first keeps at most one loop running if the ability is activated twice.
        StopMainCoroutine();
        switch (type)
        {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        StopMainCoroutine();
    }

    void StopMainCoroutine()
    {
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
            mainCoroutine = null;
        }
    }
}
