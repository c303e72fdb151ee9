// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on Unity objects and the tween
// settings, and the DOTweenAnimation/DOTweenPath components, holding only the members the game
// client calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.SetPlaying(false); return t; }
        public static T Play<T>(this T t) where T : Tween { t.SetPlaying(true); return t; }
        public static void PlayForward(this Tween t) { t.backwards = false; t.SetPlaying(true); }
        public static void PlayBackwards(this Tween t) { t.backwards = true; t.SetPlaying(true); }
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
    }

    public static class ShortcutExtensions {
        static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;
        static readonly Func<Vector2, Vector2, float, Vector2> LerpV2 = (a, b, t) => a + (b - a) * t;
        static readonly Func<Vector3, Vector3, float, Vector3> LerpV3 = (a, b, t) => a + (b - a) * t;
        static readonly Func<Color, Color, float, Color> LerpC = (a, b, t) => a + (b - a) * t;

        static TweenerCore<T> To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) {
            var t = DOTween.To(getter, setter, end, duration, lerp, add);
            t.target = target;
            return t;
        }
        static TweenerCore<float> ToF(object target, DOGetter<float> g, DOSetter<float> s, float end, float d) =>
            To(target, g, s, end, d, LerpF, (a, b) => a + b);
        static TweenerCore<Vector3> ToV3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) =>
            To(target, g, s, end, d, LerpV3, (a, b) => a + b);
        static TweenerCore<Vector2> ToV2(object target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d) =>
            To(target, g, s, end, d, LerpV2, (a, b) => a + b);

        // Fades.
        public static TweenerCore<Color> DOColor(this Graphic target, Color endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, endValue, duration, LerpC, (a, b) => a + b);
        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration) =>
            ToF(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration) =>
            ToF(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        public static TweenerCore<float> DOFillAmount(this Image target, float endValue, float duration) =>
            ToF(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        /// <summary>
        /// In this stub the snapping argument here and on the other shortcuts is ignored, so values
        /// are never rounded; DOTween snaps them to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<float> DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.horizontalNormalizedPosition, f => target.horizontalNormalizedPosition = f, endValue, duration);

        // Text appears letter by letter; a scrambled tail stands in until each letter is reached.
        public static TweenerCore<float> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) {
            // Only ScrambleMode.Numerals fills the unrevealed tail, and only with zeros; other
            // modes show no tail, and richTextEnabled and scrambleChars are ignored, whereas
            // DOTween fills the tail with random characters. For a 10-letter endValue at p = 0.34,
            // 3 letters are shown.
            var start = target.text ?? "";
            return ToF(target, () => 0f, p => {
                var shown = (int) Math.Round(endValue.Length * p);
                target.text = p <= 0 ? start : endValue.Substring(0, shown) +
                    (scrambleMode == ScrambleMode.Numerals ? new string('0', endValue.Length - shown) : "");
            }, 1f, duration);
        }

        // Transforms.
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            ToV3(target, () => target.position, v => target.position = v, endValue, duration);
        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            ToV3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration) =>
            ToV3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<float> DOScaleY(this Transform target, float endValue, float duration) =>
            ToF(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        /// <summary>
        /// The RotateMode argument is ignored and the Euler angles are lerped one by one, so a turn
        /// from 350 to 10 degrees goes back through 180; DOTween's Fast mode takes the shortest
        /// way.
        /// </summary>
        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            ToV3(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            ToV3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);

        // RectTransforms.
        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ToV2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        public static TweenerCore<float> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ToF(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ToV2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        /// <summary>
        /// Always returns 0 in this stub; DOTween returns how many tweens it killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) {
            DOTween.Kill(target, complete);
            return 0;
        }
    }

    // An animation placed in a prefab: it tweens its own RectTransform's anchored position.
    public class DOTweenAnimation : ABSAnimationComponent {
        public Vector3 endValueV3;
        protected override Tween CreateTween() {
            var rt = (RectTransform) transform;
            // Only an anchored-position move is built here; DOTween's component builds whichever
            // kind of animation the prefab chooses.
            return DOTween.To(() => rt.anchoredPosition, v => rt.anchoredPosition = v, (Vector2) endValueV3, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }
    }

    // A path placed in a prefab: it moves its transform through the waypoints.
    public class DOTweenPath : ABSAnimationComponent {
        public List<Vector3> wps = new List<Vector3>();
        protected override Tween CreateTween() {
            var start = transform.localPosition;
            return DOTween.To(() => 0f, p => transform.localPosition = PointAt(start, p), 1f, duration, (a, b, t) => a + (b - a) * t, null);
        }
        Vector3 PointAt(Vector3 start, float p) {
            if (wps.Count == 0) return start;
            // Each waypoint gets an equal share of the time, whatever its distance, and segments
            // are straight; DOTween moves along a path at even speed. With two waypoints, p = 0.75
            // gives f = 1.5 and i = 1, which is halfway from the first waypoint to the second.
            var f = p * wps.Count;
            var i = Math.Min((int) f, wps.Count - 1);
            var from = i == 0 ? start : wps[i - 1];
            return Vector3.Lerp(from, wps[i], f - i);
        }
    }
}
