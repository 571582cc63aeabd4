/*
 * Maps event effect kinds to hex colour strings and wraps text in rich-text colour tags, so effect
 * labels and notifications share one palette.
 */
using UnityEngine;

public static class EffectLabelColors {
    public const string Positive = "6EBB2CFF";
    public const string Negative = "F75834FF";
    public const string Neutral =  "3F6E94FF";

    public static string WrapInColor (EventEffectType type, string text) {
        // None, Neutral and any kind not listed all fall back to the neutral colour.
        string hex = Neutral;
        switch(type) {
            case EventEffectType.None:
                break;
            case EventEffectType.Neutral:
                break;
            case EventEffectType.Positive:
                hex = Positive;
                break;
            case EventEffectType.Negative:
                hex = Negative;
                break;
        }

        // The constants hold only the hex digits, so the # is added inside the tag here.
        return string.Format("<color=#{0}>{1}</color>", hex, text);
    }

    public static string GetColor(EventEffectType type) {
        switch (type) {
            case EventEffectType.Positive:
                return Positive;
            case EventEffectType.Negative:
                return Negative;
            case EventEffectType.Neutral:
                return Neutral;
        }
        // Unlike WrapInColor, None and any unlisted kind get an empty string here rather than the
        // neutral colour.
        return string.Empty;
    }

}
