// Part of the plain stand-in for the Unity engine: UI parts (nothing is drawn), events and the
// event system. A pointer click reaches a button only while it is active and interactable.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>Calls the listeners in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>The canvas size in screen pixels.</summary>
        public Rect pixelRect = new Rect(0f, 0f, 1920f, 1080f);
        public Camera worldCamera;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected virtual void OnEnable() { current = this; }

        protected virtual void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public class BaseEventData
    {
        public EventSystem currentInputModule;

        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Unity fills the mesh with the rect's quad here; the stand-in draws nothing.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    /// <summary>The mesh a Graphic fills; the stand-in keeps no vertices.</summary>
    public class VertexHelper
    {
        public void Clear() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// This stub checks only the field, while Unity's Selectable also reports false when a
        /// parent CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The pointer data is ignored here, while Unity's Button also does nothing unless the
            // click came from the left button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}
