/*
 * Button helpers to set the label of the first child Text and to add click listeners.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace Extensions {
    public static class ButtonExtension {
        public static void SetText(this Button button, string text) {
            // Finds the first Text component on the button or its children.
            var tip = button.GetComponentInChildren<Text>();
            tip.text = text;
        }

        public static void AddListener(this Button button, UnityAction call) {
            button.onClick.AddListener(call);
        }
    }
}
