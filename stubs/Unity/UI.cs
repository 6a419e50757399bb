// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// texts, images, buttons, sliders and toggles as plain state, events, and pointer clicks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        protected List<Delegate> listeners = new List<Delegate>();

        internal UnityEventBase CloneWith(Func<Delegate, Delegate> remap) {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(remap).ToList();
            return copy;
        }

    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() {
            foreach (UnityAction l in listeners.ToList()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) {
            foreach (UnityAction<T0> l in listeners.ToList()) l(arg);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour {
        static EventSystem currentValue;
        /// <summary>
        /// The event system is created on the first read here; in Unity, current is null until an
        /// EventSystem is enabled in the scene.
        /// </summary>
        public static EventSystem current { get => currentValue ?? (currentValue = new EventSystem()); set => currentValue = value; }
        public GameObject currentSelectedGameObject { get; set; }

        /// <summary>True while a full-screen raycast target is shown under the pointer.</summary>
        public bool IsPointerOverGameObject() => RaycastTarget() != null;

        /// <summary>The topmost (last drawn) active graphic that takes raycasts and is stretched over
        /// the screen, or null.</summary>
        internal static UI.Graphic RaycastTarget() =>
            Host.ActiveObjects().SelectMany(g => g.components).OfType<UI.Graphic>()
                .LastOrDefault(g => g.raycastTarget && g.enabled && g.transform is RectTransform r && r.Stretched);
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
    }

    /// <summary>
    /// This Button has no click handler, so onClick runs only when invoked directly, unlike Unity's
    /// Button, which invokes it on a pointer click or submit while interactable.
    /// </summary>
    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float valueField;

        /// <summary>Clamped to the bounds; a change calls onValueChanged.</summary>
        public float value {
            get => valueField;
            set {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == valueField) return;
                valueField = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable, EventSystems.IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool isOnField;

        public bool isOn {
            get => isOnField;
            set {
                if (value == isOnField) return;
                isOnField = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Only interactable is checked here; Unity's Toggle also ignores clicks that are not made
        /// with the left button or that come while it is inactive.
        /// </summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData) {
            if (interactable) isOn = !isOn;
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl {
    /// <summary>Only the namespace is imported by the game.</summary>
    internal static class NamespaceMarker { }
}
