// Stand-in for Unity's events (UnityEngine.Events) and event system (UnityEngine.EventSystems):
// listeners that are really called, pointer data and the handler interfaces, holding only the
// members the game client calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Persistent listeners are those a prefab holds (a component's method); a copy keeps them,
    // pointed at the copied components, and drops the ones added by code.
    [Serializable]
    public abstract class UnityEventBase {
        readonly List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();

        internal void AddPersistent(Object target, MethodInfo method) => persistent.Add((target, method));

        internal UnityEventBase Copy(Func<object, object> map) {
            var copy = (UnityEventBase) Activator.CreateInstance(GetType());
            foreach (var (target, method) in persistent) copy.persistent.Add(((Object) map(target), method));
            return copy;
        }

        protected void InvokePersistent(object[] args) {
            foreach (var (target, method) in persistent.ToArray())
                if (target) PlayerLoop.Call(target, method, method.GetParameters().Length == 0 ? null : args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() {
            InvokePersistent(null);
            foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) {
            InvokePersistent(new object[] {arg0});
            foreach (var l in listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }

        // The one selected object of the screen: selecting another deselects it first.
        static GameObject selected;
        /// <summary>
        /// The selection sits in one static field shared by every EventSystem here, whereas in
        /// Unity each EventSystem instance keeps its own currentSelectedGameObject.
        /// </summary>
        public GameObject currentSelectedGameObject => selected;
        public static void Select(GameObject go, BaseEventData eventData) {
            if (selected == go) return;
            var old = selected;
            selected = go;
            if (old != null)
                foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(eventData);
            foreach (var h in go.GetComponents<ISelectHandler>()) h.OnSelect(eventData);
        }
    }

    public class BaseEventData {
    }

    public struct RaycastResult {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData {
        /// <summary>
        /// The event system passed in is not kept here, unlike Unity, where BaseEventData stores it
        /// and reads the current input module through it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public Camera pressEventCamera { get; set; }
        public int clickCount { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
