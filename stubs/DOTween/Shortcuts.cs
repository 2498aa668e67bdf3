// Stand-in for DOTween (DG.Tweening): the settings chain (SetEase, OnComplete ...) and the shortcut extension methods
// on Unity types, each a tween of one property of its target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Component target) =>
            DOTween.Make(get, set, end, duration, DOTween.Lerp, target);
        static Tweener Num(Func<float> get, Action<float> set, float end, float duration, object target) =>
            DOTween.Make(get, set, end, duration, DOTween.Lerp, target);

        /// <summary>
        /// The snapping argument is ignored by every shortcut that takes it except DOValue, whereas
        /// DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(() => t.position, v => t.position = v, endValue, duration, t);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Num(() => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), endValue, duration, t);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Num(() => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), endValue, duration, t);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(() => t.localPosition, v => t.localPosition = v, endValue, duration, t);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Num(() => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue, duration, t);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Num(() => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue, duration, t);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec(() => t.localScale, v => t.localScale = v, endValue, duration, t);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Num(() => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), endValue, duration, t);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Num(() => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue, duration, t);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, endValue, duration, mode, false);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, endValue, duration, mode, true);

        static Tweener Rotate(Transform t, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
                return DOTween.Make(() => local ? t.localRotation : t.rotation, q => { if (local) t.localRotation = q; else t.rotation = q; },
                    Quaternion.identity, duration, (s, _, k) => mode == RotateMode.LocalAxisAdd ? s * Quaternion.Euler(endValue * k) : Quaternion.Euler(endValue * k) * s, t);
            return DOTween.Make(() => local ? t.localEulerAngles : t.eulerAngles, v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; },
                endValue, duration, (s, e, k) =>
                {
                    // Fast takes the shortest way round on each axis; FastBeyond360 turns the whole way to the given angles.
                    if (mode == RotateMode.Fast) e = s + new Vector3(Turn(s.x, e.x), Turn(s.y, e.y), Turn(s.z, e.z));
                    return s + (e - s) * k;
                }, t);
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Vec(() => t.localScale, v => t.localScale = v, punch, duration, t).SetPunch(vibrato, elasticity);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Vec(() => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, t).SetPunch(vibrato, elasticity);

        // A punch swings `vibrato` times around the start value, shrinking to nothing at the end; the backswings
        // are scaled by `elasticity`.
        static Tweener SetPunch(this Tweener tweener, int vibrato, float elasticity)
        {
            var vt = (ValueTweener<Vector3>)tweener;
            vt.ease = Ease.Linear;
            vt.lerp = (s, punch, k) =>
            {
                float w = MathF.Sin(k * MathF.PI * Math.Max(1, vibrato));
                if (w < 0f) w *= elasticity;
                return s + punch * (w * (1f - k));
            };
            return tweener;
        }

        /// <summary>
        /// pathMode, resolution and gizmoColor are not used here, unlike DOTween, where resolution
        /// sets how finely a curved path is divided between waypoints and gizmoColor colours the
        /// path's scene gizmo; this stub evaluates the Catmull-Rom formula directly at each step.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] points = null;
            return Vec(() => t.position, v => t.position = v, default, duration, t).With(vt => vt.lerp = (s, _, k) =>
            {
                points ??= PathPoints(s, path);
                return PathPoint(points, pathType, Mathf.Clamp01(k));
            });
        }

        static Tweener With(this Tweener tweener, Action<ValueTweener<Vector3>> set) { set((ValueTweener<Vector3>)tweener); return tweener; }

        // The path starts from the current position; repeated points are dropped.
        static Vector3[] PathPoints(Vector3 start, Vector3[] path)
        {
            var list = new List<Vector3> { start };
            foreach (var p in path) if (p != list[list.Count - 1]) list.Add(p);
            return list.ToArray();
        }

        // Walks the path at even speed along its chords: Linear between points, or a Catmull-Rom curve through them.
        static Vector3 PathPoint(Vector3[] p, PathType type, float k)
        {
            if (p.Length == 1) return p[0];
            float total = 0f;
            for (int i = 1; i < p.Length; i++) total += Vector3.Distance(p[i - 1], p[i]);
            float d = k * total;
            for (int i = 0; i < p.Length - 1; i++)
            {
                float len = Vector3.Distance(p[i], p[i + 1]);
                if (d > len && i < p.Length - 2) { d -= len; continue; }
                float u = len > 0f ? Mathf.Clamp01(d / len) : 1f;
                if (type == PathType.Linear) return p[i] + (p[i + 1] - p[i]) * u;
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Length - 1)];
                return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
            }
            return p[p.Length - 1];
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            DOTween.Make(() => m.color, c => m.color = c, endValue, duration, DOTween.Lerp, m);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) =>
            Num(() => m.GetFloat(property), v => m.SetFloat(property, v), endValue, duration, m);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Num(() => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration, r);
        public static Tweener DOFade(this AudioSource s, float endValue, float duration) =>
            Num(() => s.volume, v => s.volume = v, endValue, duration, s);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            DOTween.Make(() => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration, DOTween.Lerp, g);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            DOTween.Make(() => g.color, c => g.color = c, endValue, duration, DOTween.Lerp, g);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            DOTween.Make(() => g.alpha, a => g.alpha = a, endValue, duration, DOTween.Lerp, g);
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(() => s.value, v => s.value = snapping ? MathF.Round(v) : v, endValue, duration, DOTween.Lerp, s);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Make(() => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, DOTween.Lerp, t);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(() => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration, DOTween.Lerp, t);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Make(() => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, DOTween.Lerp, t);
    }
}
