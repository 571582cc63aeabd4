// Stand-in for DOTween (namespace DG.Tweening): the static DOTween class (generic To tweens) and the interpolation
// of the value types that the tweens move.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens a float from its current value (read at start) to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(getter, setter, endValue, duration, Lerps.Float), null);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(getter, setter, endValue, duration, Lerps.Color), null);
        }

        /// <summary>Virtual tween: calls setter with values from startValue to endValue, no getter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(setter, startValue, endValue, duration, Lerps.Float), null);
        }
    }

    /// <summary>Unclamped interpolation of the value types the tweens move (Back/Elastic ease overshoot).</summary>
    internal static class Lerps
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }

        internal static Color Color(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }
}
