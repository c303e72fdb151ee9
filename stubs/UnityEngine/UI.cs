// Stand-in for Unity's UI (UnityEngine.UI): the graphics and controls, holding only the members
// the game client calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic {
        static readonly Font Arial = new Font {name = "Arial"};
        public virtual string text { get; set; } = "";
        public Font font { get; set; } = Arial;
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler {
        Graphic graphic;
        public bool interactable { get; set; } = true;
        // As Unity's does, a press selects it.
        public virtual void OnPointerDown(PointerEventData eventData) {
            if (IsInteractable()) EventSystem.Select(gameObject, eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        // Interactable, and so are the CanvasGroups above it.
        public bool IsInteractable() {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<CanvasGroup>() is CanvasGroup g && !g.interactable) return false;
            return true;
        }
        // As the editor wires it: the graphic on the same object unless set.
        public Graphic targetGraphic { get => graphic ?? GetComponent<Graphic>(); set => graphic = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// No check of which pointer button was used, unlike Unity's Button and Toggle, which act
        /// only on the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool on;
        public bool isOn {
            get => on;
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        string value = "";
        public string text {
            get => value;
            set {
                if (this.value == (value ?? "")) return;
                this.value = value ?? "";
                // It shows its text in its child Text, as the editor wires textComponent.
                if (GetComponentsInChildren<Text>(true).FirstOrDefault() is Text shown) shown.text = this.value;
                onValueChanged.Invoke(this.value);
            }
        }
    }

    public class Slider : Selectable, IDragHandler {
        public class SliderEvent : UnityEvent<float> { }
        // As Unity's slider does, a press or a drag puts the value where the finger is along the
        // slider's rect, left to right.
        public override void OnPointerDown(PointerEventData eventData) => UpdateDrag(eventData);
        public virtual void OnDrag(PointerEventData eventData) => UpdateDrag(eventData);
        /// <summary>
        /// The override above skips Selectable's OnPointerDown, so a press never selects a slider
        /// in this stub, unlike Unity's, which selects it first.
        /// </summary>
        void UpdateDrag(PointerEventData eventData) {
            if (!IsActive() || !IsInteractable()) return;
            var rect = ((RectTransform) transform).rect;
            var local = transform.worldToLocalMatrix.MultiplyPoint(eventData.position);
            value = Mathf.Lerp(minValue, maxValue, Mathf.Clamp01((local.x - rect.x) / rect.width));
        }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        float current;
        public float value {
            get => current;
            set {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        int current;
        public int value {
            get => current;
            set {
                // Any int is stored and nothing is shown; Unity's Dropdown clamps the value to the
                // option indexes and refreshes its caption.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        Vector2 normalized, reported;
        public Vector2 normalizedPosition {
            get => normalized;
            // Only the number is stored here: content does not move, while Unity's ScrollRect sets
            // the content's position from it.
            set => normalized = value;
        }
        // As in Unity, a move is reported after the frame's updates.
        void LateUpdate() {
            if (normalized == reported) return;
            reported = normalized;
            onValueChanged.Invoke(normalized);
        }
        public float horizontalNormalizedPosition {
            get => normalized.x;
            set => normalizedPosition = new Vector2(value, normalized.y);
        }
        public float verticalNormalizedPosition {
            get => normalized.y;
            set => normalizedPosition = new Vector2(normalized.x, value);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Dragging does nothing in this stub; in Unity a drag moves the content.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    // No layout engine runs here: sizes stay as they were set.
    public static class LayoutRebuilder {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class LayoutElement : UIBehaviour {
        public float preferredHeight { get; set; } = -1;
    }

    public abstract class LayoutGroup : UIBehaviour {
        public RectOffset padding { get; set; } = new RectOffset();
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

}

namespace UnityEngine {
    [System.Serializable]
    public class RectOffset {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class Canvas : Behaviour {
        // A screen-space canvas covers the screen: its centre is the screen's.
        internal override void OnAdded() {
            transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
            ((RectTransform) transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        }
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
            // The camera is ignored and the result is always true: the screen point is taken as a
            // world point, as Unity does for an overlay canvas, while with a camera Unity casts a
            // ray onto the rectangle's plane and can return false.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = rect.worldToLocalMatrix.MultiplyPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
    }
}
