// Stands in for UnityEngine.UI's layout components (LayoutElement, LayoutGroup, GridLayoutGroup, AspectRatioFitter,
// CanvasScaler) and LayoutUtility. They keep their settings; no layout pass runs. LayoutUtility answers the
// preferred width from the object's LayoutElement, else its Text or Image estimate, as Unity's priority rule does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        float m_MinWidth = -1f;
        float m_MinHeight = -1f;
        float m_PreferredWidth = -1f;

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        Vector2 m_CellSize = new Vector2(100f, 100f);
        Vector2 m_Spacing = Vector2.zero;
        int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value < 1 ? 1 : value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        float m_AspectRatio = 1f;

        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value > 0.01f ? value : 0.01f; } }
    }

    public static class LayoutUtility
    {
        // A LayoutElement's non-negative value wins; otherwise the Text's or Image's own preferred width.
        public static float GetPreferredWidth(RectTransform rect)
        {
            // Unity also answers 0 for an object inactive in its hierarchy, and asks every active
            // layout element on the object; this stub checks only null and consults only
            // LayoutElement, Text and Image, by their enabled flag.
            if (rect == null) return 0f;
            var element = rect.GetComponent<LayoutElement>();
            if (element != null && element.enabled && element.preferredWidth >= 0f)
                return Mathf.Max(element.preferredWidth, element.minWidth);
            float min = element != null && element.enabled ? Mathf.Max(element.minWidth, 0f) : 0f;
            var text = rect.GetComponent<Text>();
            if (text != null && text.enabled) return Mathf.Max(text.preferredWidth, min);
            var image = rect.GetComponent<Image>();
            if (image != null && image.enabled) return Mathf.Max(image.preferredWidth, min);
            return min;
        }
    }
}
