using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// An on-screen control that holds its virtual axis while the pointer is on it.
/// </summary>
public class ControlsButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string axisName = "Vertical";
    public float axisValue = 1f;

    public void OnPointerEnter(PointerEventData eventData)
    {
        CrossPlatformInputManager.SetAxis(axisName, axisValue);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CrossPlatformInputManager.SetAxis(axisName, 0f);
    }
}
