// Stand-in for DOTween's UI shortcuts (DG.Tweening.ShortcutExtensions46): fades of CanvasGroup and UI graphics,
// RectTransform anchor moves, Slider value, LayoutElement min size and the typewriter DOText on Text.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Shortcut.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerps.Float);
        }

        /// <summary>Fades the alpha of a UI graphic (Image, Text, RawImage ...).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Shortcut.Make(target, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerps.Float);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Shortcut.V2(snapping));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.anchoredPosition.x,
                x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.anchoredPosition.y,
                y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => target.value, v => target.value = v, endValue, duration, Shortcut.F(snapping));
        }

        public static Tweener DOMinSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Shortcut.Make(target, () => new Vector2(target.minWidth, target.minHeight),
                v => { target.minWidth = v.x; target.minHeight = v.y; }, endValue, duration, Shortcut.V2(snapping));
        }

        /// <summary>
        /// Types endValue over the text: at position t the first t*length characters of endValue are shown, followed by
        /// what is left of the old text past that point. Rich-text tags and scrambling are not treated specially.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            endValue = endValue ?? "";
            var tween = new CustomTweener<string>(() => target.text ?? "", s => target.text = s, duration, (start, t, lin) =>
            {
                int shown = Mathf.Clamp((int)System.Math.Round(endValue.Length * t), 0, endValue.Length);
                string rest = start.Length > shown ? start.Substring(shown) : "";
                return t >= 1f ? endValue : endValue.Substring(0, shown) + rest;
            });
            return TweenManager.Add(tween, target);
        }
    }
}
