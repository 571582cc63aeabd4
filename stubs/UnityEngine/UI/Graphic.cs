// Stands in for UnityEngine.UI.Graphic, MaskableGraphic, Text, Image and RawImage: they hold their values and draw
// nothing. Text marks its layout dirty when its text changes, as Unity's does (SRText listens to that).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        protected Material m_Material;
        Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }

        // As in Unity: with none set, the default UI material is answered.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
            set { m_Material = value; }
        }

        /// <summary>
        /// Null here; Unity's base Graphic answers its built-in white texture, and Image and
        /// RawImage fall back to it when they have nothing to show.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>() ?? transform as RectTransform; }
        }

        /// <summary>
        /// Both are empty here, so only an override reacts; Unity's also queue a rebuild and call
        /// the callbacks registered for dirty layout or vertices.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = string.Empty;
        Font m_Font;
        int m_FontSize = 14;
        TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (value == null) value = string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); } }

        // No glyphs here: an estimate of half the font size per character on the longest line.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) if (line.Length > longest) longest = line.Length;
                return longest * m_FontSize * 0.5f;
            }
        }

        public override Texture mainTexture { get { return m_Font != null && m_Font.material != null ? m_Font.material.mainTexture : null; } }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetVerticesDirty(); SetLayoutDirty(); } }

        public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : null; } }

        public virtual float preferredWidth { get { return m_Sprite != null ? m_Sprite.rect.width : 0f; } }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); } }

        public override Texture mainTexture { get { return m_Texture; } }
    }
}
