// A stand-in of the Unity engine: Canvas and the UnityEngine.UI components. They keep their
// state (text, images, values) and raise their events; nothing is drawn.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group;
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set
            {
                // In a group one toggle stays on, and one turning on turns the others off.
                if (!value && group != null && !group.Toggles().Any(t => t != this && t.on)) return;
                if (on == value) return;
                on = value;
                if (value && group != null)
                    foreach (Toggle other in group.Toggles().Where(t => t != this)) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// There is no allowSwitchOff here: a group always keeps one toggle on, which Unity's
    /// ToggleGroup does only while that setting is false, its default.
    /// </summary>
    public class ToggleGroup : Behaviour
    {
        internal Toggle[] Toggles()
        {
            return StandIn.Objects.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this).ToArray();
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Dragging moves nothing in this stub because the three handlers are empty, unlike Unity's
        /// ScrollRect, which moves its content with the pointer.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Unity's networking namespace; src imports it and uses WWW from UnityEngine.</summary>
    internal static class NetworkingNamespace { }
}
