using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The progress bar shown while eating, summoning allies or feeding children.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController Instance { get; private set; }

    public GameObject progressBar;
    public Image progressIcon;
    public Image progressFill;

    float hideTimer;
    bool hidePending;

    void Awake()
    {
        Instance = this;
    }

    public void ResetProgressBar(Sprite icon, float progress = 0f)
    {
        ShowProgress(icon, progress);
    }

    /// <summary>
    /// With autoHide the bar hides hideDelay seconds after the last call.
    /// </summary>
    public void ShowProgress(Sprite icon, float progress, float hideDelay = 1f, bool autoHide = true)
    {
        if (progressBar != null) progressBar.SetActive(true);
        if (progressIcon != null) progressIcon.sprite = icon;
        if (progressFill != null) progressFill.fillAmount = progress;
        hidePending = autoHide;
        hideTimer = hideDelay;
    }

    void Update()
    {
        if (!hidePending) return;
        hideTimer -= Time.deltaTime;
        if (hideTimer <= 0f)
        {
            hidePending = false;
            if (progressBar != null) progressBar.SetActive(false);
        }
    }
}
