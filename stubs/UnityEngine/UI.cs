// Stand-in for the engine's UI (Text, Image, Button), events (UnityEvent) and event system
// interfaces. Nothing is drawn; each keeps the state the game sets, and onClick runs its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }

        // A clone's event calls the clone's objects where the original's called the original's.
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            foreach (var l in listeners)
                copy.listeners.Add(remap(l.Target) is UnityEngine.Object t && !ReferenceEquals(t, l.Target) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), t, l.Method) : l);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.black;
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}

// Named only by `using` in the scripts; each holds one type so that the directive resolves.
namespace UnityEngine.AI { public class NavMeshAgent : Behaviour { } }
namespace UnityEngine.UIElements { public class VisualElement { } }
namespace UnityEngine.Animations { public class PositionConstraint : Behaviour { } }
