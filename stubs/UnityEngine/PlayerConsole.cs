// Stand-in for the screen and the finger of the Unity player (UnityEngine): the commands the
// Player reads on stdin, one a line, going through the EventSystems handler interfaces as a
// touch would. The game's code never calls it.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    /// <summary>
    /// Events go straight to the given object, with no raycast. In Unity, the input module raycasts
    /// to find what is under the pointer, so an object drawn over the target would catch the touch
    /// there but not here. The only check here is Click's test that the target is active.
    /// </summary>
    public static class PlayerConsole {
        public const string Help = "click PATH | type PATH TEXT | drag PATH PATH [HOLD] | key KEYCODE | send OBJECT METHOD ARG | wait SECONDS | tree | quit";

        // Runs one command and returns what it prints.
        public static string Execute(string line) {
            var parts = line.Trim().Split(new[] {' '}, 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            switch (parts[0]) {
                case "": return "";
                case "click": return Click(Find(rest));
                case "type": {
                    var args = rest.Split(new[] {' '}, 2);
                    return Type(Find(args[0]), args.Length > 1 ? args[1] : "");
                }
                case "drag": {
                    var args = rest.Split(' ');
                    return Drag(Find(args[0]), Find(args[1]), args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 0f);
                }
                case "key":
                    PlayerLoop.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), rest));
                    PlayerLoop.RunFrame();
                    return "";
                case "send": {
                    var args = rest.Split(new[] {' '}, 3);
                    var go = SceneManagement.SceneManager.Find(args[0]) ?? throw new ArgumentException("no object " + args[0]);
                    go.SendMessage(args[1], args.Length > 2 ? args[2] : null);
                    return "";
                }
                case "wait":
                    PlayerLoop.RunUntil(null, float.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "tree": return Tree();
                case "quit":
                    Application.Quit();
                    return "";
                default: return "unknown command; " + Help;
            }
        }

        // A name, or a /-path whose last names lead to the object ("(Clone)" may be left out, and
        // NAME[i] is the i-th of the siblings of that name); active objects first.
        public static GameObject Find(string path) {
            var names = path.Split('/');
            var all = SceneManagement.SceneManager.Roots().SelectMany(r => r.Tree()).Where(g => Matches(g, names));
            return all.OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault() ?? throw new ArgumentException("no object " + path);
        }

        static bool Matches(GameObject go, string[] names) {
            var t = go.transform;
            for (var i = names.Length - 1; i >= 0; i--, t = t.parent) {
                if (t == null) return false;
                var name = names[i];
                var index = -1;
                if (name.EndsWith("]")) {
                    var open = name.LastIndexOf('[');
                    index = int.Parse(name.Substring(open + 1, name.Length - open - 2));
                    name = name.Substring(0, open);
                }
                bool Named(Transform x) => x.name == name || x.name == name + "(Clone)";
                if (!Named(t)) return false;
                if (index >= 0 && (t.parent == null || t.parent.Children.Where(Named).ElementAtOrDefault(index) != t)) return false;
            }
            return true;
        }

        static PointerEventData Pointer(GameObject target) => new PointerEventData(null) {
            position = target.transform.position, pointerEnter = target, pointerPress = target,
            pointerCurrentRaycast = new RaycastResult {gameObject = target}, clickCount = 1
        };

        // The event goes to the first object up from the target that handles it.
        static bool Execute<T>(GameObject target, Action<T> handle) where T : IEventSystemHandler {
            for (var t = target.transform; t != null; t = t.parent) {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers) Handle(h, handle);
                return true;
            }
            return false;
        }

        // As the event system does, a handler's exception is logged and the input goes on.
        static void Handle<T>(T handler, Action<T> handle) {
            try {
                handle(handler);
            }
            catch (Exception e) {
                Debug.LogException(e);
            }
        }

        static string Click(GameObject target) {
            if (!target.activeInHierarchy) return target.name + " is not shown\n";
            var data = Pointer(target);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            PlayerLoop.RunFrame();
            return "";
        }

        // Text into an InputField, or the option of a Dropdown shown with that text.
        static string Type(GameObject target, string text) {
            var drop = target.GetComponent<Dropdown>();
            if (drop != null) {
                var option = drop.options.FindIndex(o => o.text == text);
                if (option < 0) throw new ArgumentException(target.name + " has no option " + text);
                Handle(drop, d => d.value = option);
            } else {
                var input = target.GetComponent<InputField>() ?? throw new ArgumentException(target.name + " has no InputField");
                Handle(input, i => {
                    i.text = text;
                    i.onEndEdit.Invoke(text);
                });
            }
            PlayerLoop.RunFrame();
            return "";
        }

        // The finger goes down on one object, stays HOLD seconds, moves onto the other (leaving and
        // entering the objects under it) and lifts there.
        static string Drag(GameObject from, GameObject to, float hold) {
            var data = Pointer(from);
            Execute<IPointerDownHandler>(from, h => h.OnPointerDown(data));
            PlayerLoop.RunUntil(null, hold);
            data.pointerDrag = from;
            // BeginDrag is sent after the hold, before any movement. Unity's input module sends it
            // only once the pointer has moved past the drag threshold.
            Execute<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            var start = from.transform.position;
            for (var i = 1; i <= 4; i++) {
                var p = Vector3.Lerp(start, to.transform.position, i / 4f);
                data.delta = (Vector2) p - data.position;
                data.position = p;
                if (i == 3) Hover(from, to, data);
                Execute<IDragHandler>(from, h => h.OnDrag(data));
                PlayerLoop.RunFrame();
            }
            // Drop is sent before PointerUp here. Unity's input module sends PointerUp first, then
            // Drop to the object under the pointer, then EndDrag.
            Execute<IDropHandler>(to, h => h.OnDrop(data));
            Execute<IPointerUpHandler>(from, h => h.OnPointerUp(data));
            Execute<IEndDragHandler>(from, h => h.OnEndDrag(data));
            PlayerLoop.RunFrame();
            return "";
        }

        // Exit to the objects left, up to the common parent, and enter to those reached.
        static void Hover(GameObject left, GameObject reached, PointerEventData data) {
            var common = reached.transform;
            while (common != null && !IsAbove(common, left.transform)) common = common.parent;
            // Unity's ExecuteEvents skips Behaviours that are not active and enabled. These exit
            // and enter loops call every component that implements the interface, enabled or not.
            for (var t = left.transform; t != common; t = t.parent)
                foreach (var h in t.gameObject.GetComponents<IPointerExitHandler>()) Handle(h, x => x.OnPointerExit(data));
            data.pointerEnter = reached;
            data.pointerCurrentRaycast = new RaycastResult {gameObject = reached};
            for (var t = reached.transform; t != common; t = t.parent)
                foreach (var h in t.gameObject.GetComponents<IPointerEnterHandler>()) Handle(h, x => x.OnPointerEnter(data));
        }

        static bool IsAbove(Transform above, Transform t) {
            for (; t != null; t = t.parent)
                if (t == above) return true;
            return false;
        }

        // The active objects of the scene, with the texts they show.
        static string Tree() {
            var sb = new StringBuilder();
            foreach (var root in SceneManagement.SceneManager.Roots().Where(r => r.activeSelf && r.hideFlags == HideFlags.None && !r.name.StartsWith("[")))
                Print(root.transform, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb) {
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            var text = t.gameObject.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var input = t.gameObject.GetComponent<InputField>();
            if (input != null) sb.Append(" [").Append(input.text).Append(']');
            var toggle = t.gameObject.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " (on)" : " (off)");
            sb.AppendLine();
            foreach (var child in t.Children) Print(child, depth + 1, sb);
        }
    }
}
