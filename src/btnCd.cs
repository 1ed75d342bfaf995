using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cooldown under an ability's button: a click makes the button not interactable for
/// time x CD_multiplier seconds.
/// </summary>
public class btnCd : MonoBehaviour
{
    public float time = 10f;
    public float CD_multiplier = 1f;

    Button button;
    float timer;
    bool starting;

    void Awake()
    {
        button = GetComponentInParent<Button>();
        if (button != null) button.onClick.AddListener(StartCooldown);
    }

    /// <summary>
    /// The time the next click's cooldown uses.
    /// </summary>
    public void SetTimer(float time)
    {
        this.time = time;
    }

    void StartCooldown()
    {
        starting = true;
        button.interactable = false;
    }

    void Update()
    {
        if (starting)
        {
            // Read after the whole click, so the ability's own click handler may set the time or
            // the multiplier before or after this one.
            starting = false;
            timer = time * CD_multiplier;
            if (timer <= 0f) button.interactable = true;
        }
        if (timer <= 0f) return;
        timer -= Time.deltaTime;
        // Kept off while counting, even if the ability turns the button on again meanwhile.
        button.interactable = timer <= 0f;
    }
}
