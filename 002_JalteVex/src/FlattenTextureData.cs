/*
 * Describes one item placed at pixel position x, y for flattening: either an existing Texture2D or
 * a text label whose image still has to be rendered. The texture constructor copies the texture's
 * name and size and uses that size as the alignment box. The label constructor stores font, size,
 * colour, alignment and wrap settings and sets needsToRenderText.
 */
using UnityEngine;

public class FlattenTextureData
{
	public int x, y;
	public float alpha;

	#region for labels
	public string labelText;
	public LCFont labelFont;
	public LCFontSize labelFontSize;
	public FontStyle labelFontStyle;
	public Color labelColor;
	public TextAnchor labelAlignment;
	public bool	labelCenterAlign;
	/// <summary>
	/// Values of zero or below mean no wrapping, because TextUtility.RenderText and CalculateSize
	/// only wrap when the width is above zero.
	/// </summary>
	public int labelWordWrapWidth = -1;
	#endregion
	#region for textures
	public bool hasTexture;
	public Texture2D texture;
	public string textureName;
	public int alignmentWidth;
	public int alignmentHeight;
	public int textureWidth, textureHeight;
	#endregion

	public bool needsToRenderText;

	public FlattenTextureData(int x, int y, Texture2D texture, float alpha = 1f)
	{
		this.x = x;
		this.y = y;
		
		this.labelText = null;
		this.labelFont = LCFont.Verdana;
		this.labelFontSize = LCFontSize._16;
		this.labelFontStyle = FontStyle.Normal;
		this.labelColor = Color.white;
		this.labelAlignment = TextAnchor.UpperLeft;

		// A null texture leaves hasTexture false, the sizes at zero and alpha at its default of
		// zero, so the alpha argument is dropped.
		if ((this.hasTexture = texture != null) == true)
		{
			this.texture = texture;
			this.textureName = texture.name;
			this.alignmentWidth = this.textureWidth = texture.width;
			this.alignmentHeight = this.textureHeight = texture.height;
			this.alpha = alpha;
		}
	}

	public FlattenTextureData(int x, int y, string text, Color color, LCFont font = LCFont.Verdana, LCFontSize size = LCFontSize._16, TextAnchor alignment = TextAnchor.UpperLeft, int wordWrapWidth = -1, bool centerAlign=false)
	{
		this.x = x;
		this.y = y;
		
		this.labelText = text;
		this.labelFont = font;
		this.labelFontSize = size;
		this.labelFontStyle = FontStyle.Normal;
		this.labelColor = color;
		this.labelAlignment = alignment;
		this.labelWordWrapWidth = wordWrapWidth;
		this.labelCenterAlign = centerAlign;

		this.needsToRenderText = true;
		this.texture	= null;
                this.hasTexture	= true;
                this.alpha  	= 1f;

		this.textureName = string.Empty;
	}
}
