using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stat's bar on screen; the image eases toward fillAmount.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image fill;
    public float fillAmount = 1f;

    void Update()
    {
        if (fill != null) fill.fillAmount = Mathf.Lerp(fill.fillAmount, fillAmount, Time.deltaTime * 10f);
    }

    /// <summary>
    /// Sets the value and the image at once, without easing.
    /// </summary>
    public void FillRaw(float value)
    {
        fillAmount = value;
        if (fill != null) fill.fillAmount = value;
    }
}
