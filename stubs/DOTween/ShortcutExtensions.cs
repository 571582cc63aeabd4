// Stand-in for DOTween (namespace DG.Tweening): the shortcut extension methods on engine types (Transform moves,
// scales, punches and rotations; DOKill on any component). ShortcutExtensions46 (UI shortcuts) is in its own file.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens started on this component (the component stays); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcut.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerps.Vector3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.position, v => target.position = v, endValue, duration, Shortcut.V3(snapping));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.position.x,
                x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.position.y,
                y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Shortcut.V3(snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.localPosition.x,
                x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.localPosition.y,
                y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, Shortcut.F(snapping));
        }

        /// <summary>
        /// Rotates to endValue (euler degrees). LocalAxisAdd/WorldAxisAdd add endValue to the start rotation around the
        /// local/world axes (turns beyond 360 degrees are kept); Fast/FastBeyond360 move the euler angles straight
        /// from the start angles to endValue.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tween = new CustomTweener<Quaternion>(() => target.rotation, q => target.rotation = q, duration, (start, t, lin) =>
            {
                switch (mode)
                {
                    case RotateMode.LocalAxisAdd: return start * Quaternion.Euler(Lerps.Vector3(Vector3.zero, endValue, t));
                    case RotateMode.WorldAxisAdd: return Quaternion.Euler(Lerps.Vector3(Vector3.zero, endValue, t)) * start;
                    default: return Quaternion.Euler(Lerps.Vector3(start.eulerAngles, endValue, t));
                }
            });
            return TweenManager.Add(tween, target);
        }

        /// <summary>Punches localScale towards start+punch and back, vibrating and dying out over the duration.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = new CustomTweener<Vector3>(() => target.localScale, v => target.localScale = v, duration,
                (start, t, lin) => Lerps.Vector3(start, start + punch, Shortcut.Punch(lin, vibrato, elasticity)));
            return TweenManager.Add(tween, target);
        }

        /// <summary>Punches localRotation by up to punch (euler degrees) and back, like DOPunchScale.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = new CustomTweener<Quaternion>(() => target.localRotation, q => target.localRotation = q, duration,
                (start, t, lin) => start * Quaternion.Euler(Lerps.Vector3(Vector3.zero, punch, Shortcut.Punch(lin, vibrato, elasticity))));
            return TweenManager.Add(tween, target);
        }
    }

    /// <summary>Builders shared by the shortcut classes.</summary>
    internal static class Shortcut
    {
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return TweenManager.Add(new ValueTweener<T>(getter, setter, endValue, duration, lerp), target);
        }

        internal static Func<float, float, float, float> F(bool snapping)
        {
            if (!snapping) return Lerps.Float;
            return (a, b, t) => (float)Math.Round(Lerps.Float(a, b, t));
        }

        internal static Func<Vector2, Vector2, float, Vector2> V2(bool snapping)
        {
            if (!snapping) return Lerps.Vector2;
            return (a, b, t) => { var v = Lerps.Vector2(a, b, t); return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)); };
        }

        internal static Func<Vector3, Vector3, float, Vector3> V3(bool snapping)
        {
            if (!snapping) return Lerps.Vector3;
            return (a, b, t) =>
            {
                var v = Lerps.Vector3(a, b, t);
                return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            };
        }

        /// <summary>
        /// Punch curve over linear time t (0..1): sin(pi * vibrato * t) damped linearly to 0 at the end, so the value
        /// swings vibrato half-times around the start and settles there; the swings to the far side of the start are
        /// scaled by elasticity (0 = never past the start, 1 = as far as the punch).
        /// </summary>
        internal static float Punch(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f) return 0f;
            float swing = (float)Math.Sin(Math.PI * Math.Max(1, vibrato) * t) * (1f - t);
            return swing < 0f ? swing * Mathf.Clamp01(elasticity) : swing;
        }
    }
}
