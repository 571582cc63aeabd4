/*
 * Turns strings into Texture2D images by placing a TextMesh in front of a hidden orthographic
 * camera, rendering it into a temporary render texture at an enlarged font size, halving that with
 * bilinear blits and reading the pixels back. CalculateSize runs the same setup but returns only
 * the measured size. Both can word-wrap through FitToWidth, which calls wrapLine per line and
 * caches glyph widths in charWidthDict. Textures rendered for flattening come from, and can be
 * handed back to, a small pool through FetchTexture and StoreTexture. The camera set up in Awake
 * is shared state that every render reconfigures.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System;
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
public class TextUtility : UniqueMonoBehaviour
{
    [SerializeField]
    Font 			NoaFont;
    [SerializeField]
    Font 			VerdanaFont;
    
    /// <summary>
    /// Origin for the camera; text objects are placed 100 units further along z, so they fall
    /// between the 99 and 101 clip planes.
    /// </summary>
    Vector3 		position = new Vector3(10000, 0, 0);
    Camera 			myRenderCam;
    /// <summary>
    /// Glyph width cache keyed by character plus font name plus font size, filled by wrapLine and
    /// kept for the component's lifetime.
    /// </summary>
    Dictionary<string, float> charWidthDict;

	/// <summary>
	/// First-in-first-out pool of reusable textures; FetchTexture removes a match and StoreTexture
	/// adds to the end.
	/// </summary>
	List< Texture2D> texturePool = new List< Texture2D>();
	const int MaxTexturePoolSize = 16;
	const int smallestSize = 16;

	protected override void Awake()
	{
		base.Awake();
		this.myRenderCam			= this.GetComponent<Camera>();
		// DontDestroyOnLoad on a component keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad(this.myRenderCam);
		
		// While disabled, the camera renders only when RenderText calls Render.
		this.myRenderCam.enabled 		= false;
		this.myRenderCam.transform.position 		= this.position;
		// This mask has only bit 31 set, so the camera sees only layer 31, the layer the text
		// objects are put on.
		this.myRenderCam.cullingMask		= -2147483648;
		this.myRenderCam.clearFlags		= CameraClearFlags.SolidColor;
		this.myRenderCam.clearStencilAfterLightingPass = false;
		this.myRenderCam.renderingPath		= RenderingPath.VertexLit;
		this.myRenderCam.orthographic		= true;
		this.myRenderCam.nearClipPlane	= 99;
		this.myRenderCam.farClipPlane		= 101;

		this.charWidthDict = new Dictionary<string, float>();
	}

	/// <summary>
	/// Destroys each pooled texture; called from OnDestroy.
	/// </summary>
	public void ClearPoolTextures()
	{
		if (this.texturePool != null && this.texturePool.Count > 0)
		{
			foreach (Texture2D tex in this.texturePool)
			{
				if (Application.isPlaying)
				{
					Object.DestroyImmediate(tex);
				}
				else
				{
					Object.Destroy(tex);
				}
			}
		}
	}

	/// <summary>
	/// Only an exact width and height match is reused. A reused texture is removed from the pool,
	/// so the caller owns it until it hands it back through StoreTexture. New textures are ARGB32
	/// without mipmaps and survive scene loads.
	/// </summary>
	public Texture2D FetchTexture(int width, int height)
	{
		// See if we have a suitable matching texture in our pool
		int index = this.texturePool.FindIndex(item => item.width == width && item.height == height);
		if (index != -1)
		{
			Texture2D newResult = this.texturePool[index];
			this.texturePool.RemoveAt(index);
			return newResult;
		}

		// Otherwise, create a new one and return it!
		Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false, false);
		DontDestroyOnLoad(result);
		return result;
	}

	public void StoreTexture(Texture2D texture)
	{
		//Don't send in non-power of two textures to the pool, just destroy them
		if (!MathHelper.IsPowerOfTwo(texture.width) || !MathHelper.IsPowerOfTwo(texture.height))
		{
			// For example, a 64 by 32 texture is kept, while a 48 by 32 one is destroyed here.
			Object.Destroy(texture);
			return;
		}

		// If we're at pool capacity, delete the oldest texture (slow unity function!)
		if (this.texturePool.Count >= MaxTexturePoolSize)
		{
			// With 16 entries already stored, the entry at index 0, the one stored earliest, is
			// destroyed to make room.
			Object.Destroy(this.texturePool[0]);
			this.texturePool.RemoveAt(0);
		}
		this.texturePool.Add(texture);
	}

	/// <summary>
	/// Returns null with zero sizes only for null text. finalWidth and finalHeight give the
	/// measured text extent, which can be smaller than the returned texture. With
	/// isUsedForFlattening the texture comes from the pool and Apply is not called, so the caller
	/// must apply it.
	/// </summary>
	public Texture2D RenderText(string text, out int finalWidth, out int finalHeight, Color color, Font font, int fontSize, int renderSamples = 2, bool makeNoLongerReadable = true, bool usePOT = true, int wordwrapWidth = -1, bool centerAlign = false, bool isUsedForFlattening = false)
		{
			if (text == null)
			{
				finalWidth = 0;
				finalHeight = 0;
				return null;
			}

			// Example: fontSize 16 with renderSamples 2 builds the mesh at 64, divides the
			// measured bounds by 2, and halves the render target once before readback. fontSize 24
			// forces renderSamples to 1, so the mesh is built at 48 and nothing is halved.
			renderSamples = Mathf.Max(renderSamples, 1);
			
			if (DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired 
				|| fontSize > 18) //18 larger than 32X32 NOA fontsize
			{
				renderSamples = 1;
			}
			
			// Set up the text object at a high resolution which will be scaled down for better quality
			GameObject textGameObject = new GameObject("Text Game Object");
			textGameObject.transform.position	= new Vector3(this.position.x, this.position.y, this.position.z + 100);
			TextMesh tm				= textGameObject.AddComponent<TextMesh>();
			tm.font					= font;
			tm.fontSize				= (int)Mathf.Pow(2, renderSamples) * fontSize;
			tm.text					= text;
			tm.characterSize			= 4;
			tm.color = color;
			textGameObject.layer = 31;

			// Re-fetches the camera and configures it much as Awake does when the reference has
			// been lost.
			if(myRenderCam == null)
			{
				Log.DoWarning(DebugPriority.Low, "Camara is null!!");
				this.myRenderCam			= this.GetComponent<Camera>();
		
				this.myRenderCam.enabled 		= false;
				this.myRenderCam.transform.position 		= this.position;
				this.myRenderCam.cullingMask		= -2147483648;
				this.myRenderCam.clearFlags		= CameraClearFlags.SolidColor;
				this.myRenderCam.clearStencilAfterLightingPass = false;
				this.myRenderCam.useOcclusionCulling		= false;
				this.myRenderCam.orthographic		= true;
				this.myRenderCam.nearClipPlane	= 99;
				this.myRenderCam.farClipPlane		= 101;
			}

			// Transparent pixels carry the text's own RGB, so bilinear downscaling blends only
			// alpha at glyph edges instead of mixing in another colour.
			this.myRenderCam.backgroundColor			= new Color(color.r, color.g, color.b, 0f);
			
			if (centerAlign)
				tm.alignment				= TextAlignment.Center;
			
			MeshRenderer mr			= textGameObject.GetComponent<MeshRenderer>();
			
			mr.material			= tm.font.material;
			
			// The wrap width is scaled by the same 2^(renderSamples-1) factor that is later used
			// to turn bounds back into final pixels.
			if (wordwrapWidth > 0)
					FitToWidth(tm, wordwrapWidth * (int)Mathf.Pow(2, renderSamples-1));
			
			// Use the text's bounds to figure out the width and height needed for the render texture
			Vector3 size		= mr.bounds.size;
			
			finalWidth			= (int)Mathf.Round(size.x) / (int)Mathf.Pow(2, renderSamples-1);
			finalHeight			= (int)Mathf.Round(size.y) / (int)Mathf.Pow(2, renderSamples-1);
			
			// Reset the font size, now that we know how big the rendered text extent is
			tm.fontSize			= (int)Mathf.Pow(2, renderSamples) * fontSize;

			// Calculate the bounds extents (half the width and height)
			Vector3 extents		= mr.bounds.extents;
			// rtSize holds half the target size. With usePOT, extents of 70 by 9 become 128 by 16,
			// giving a 256 by 32 render target.
			Vector2 rtSize		= usePOT ? new Vector2(MakePowerOfTwo((int)extents.x), MakePowerOfTwo((int)extents.y)) : new Vector2(Mathf.Round(extents.x), Mathf.Round(extents.y));

			if (!usePOT)
			{
				// Only one side is raised: when both are below 16, only x is changed.
				if (rtSize.x < smallestSize || rtSize.y < smallestSize)
				{

					if (rtSize.x < smallestSize)
					{
						rtSize.x = smallestSize;
					}
					else
					{
						rtSize.y = smallestSize;
					}
				}
			}

#region HARDCODED FIX LC FUCKED UP
			// This uses integer division: fontSize 16 with renderSamples 2 gives 16/2/2*2 = 8,
			// which lowers the upward shift only for the font named NOA_16.
			float addToPos = fontSize / 2/2*(int)Mathf.Pow(2, renderSamples-1);
			float compensationRatio = rtSize.y;
			if(font.name.Equals("NOA_16"))
			{
				compensationRatio = compensationRatio -addToPos;
			}
			
			// The camera's view spans rtSize.x either side horizontally, since its aspect follows
			// the target texture, and rtSize.y vertically. This shift therefore moves the text
			// origin to the view's upper-left corner.
			textGameObject.transform.position += new Vector3(-rtSize.x, compensationRatio,0);
#endregion
			// Create a temporary render texture, set it as the target for our render camera, render and finish rendering
			Rect rect			= new Rect(0, 0, rtSize.x * 2, rtSize.y * 2);
			RenderTexture tempRT	= RenderTexture.GetTemporary((int)rect.width, (int)rect.height, 24, RenderTextureFormat.ARGB32);

			
			
			myRenderCam.targetTexture	= tempRT;
			myRenderCam.orthographicSize	= Mathf.Round(rtSize.y);
			
			// Tell the camera to render so that the render texture will have our render in it

			myRenderCam.Render();
			
			// Here we will do the final downscale of our text texture before reading it

			RenderTexture tempRT2		= tempRT;
			tempRT2.filterMode		= FilterMode.Bilinear;
			
			// Do the downscaling using render textures
			if (renderSamples > 1)
			{
				RenderTexture source	= tempRT2;
				
				source.filterMode		= FilterMode.Bilinear;
				// Each pass halves both sides, renderSamples-1 passes in all. Intermediate targets
				// are released as soon as the next one is filled, but the first one is kept for
				// the release at the end.
				for (int i = renderSamples; i > 1; i--)
				{
					RenderTexture temp2	= RenderTexture.GetTemporary(source.width / 2, source.height / 2, source.depth, source.format);
					temp2.filterMode	= FilterMode.Bilinear;
					Graphics.Blit(source, temp2);
					if (source != tempRT)
					{
						RenderTexture.ReleaseTemporary(source);
					}
					source				= temp2;
				}
				
				tempRT2					= source;
			}
			// Read the final downscaled render texture into a texture2D

			RenderTexture.active		= tempRT2;

			// ReadPixels copies from RenderTexture.active into the texture; the y offset works out
			// to zero.
			Texture2D resultTexture	    = !isUsedForFlattening 
				? new Texture2D(tempRT2.width, tempRT2.height, TextureFormat.ARGB32, false, false) 
				: this.FetchTexture(tempRT2.width, tempRT2.height);
			Rect sourceRect			= new Rect(0, 0, tempRT2.width, tempRT2.height);
			resultTexture.ReadPixels(sourceRect, 0, (int)(tempRT2.height - sourceRect.height), false);

			// Finish reading the texture into the result texture - don't do further updates to this texture!
			if (!isUsedForFlattening)
			{
				resultTexture.Apply(false, makeNoLongerReadable);
			}

			// Cleanup, release render textures and destroy the text object we created
			this.myRenderCam.targetTexture = null;
			RenderTexture.active		= null;
			
			// When no downscaling ran, tempRT2 is tempRT, so it is released only once here.
			if (tempRT2 != tempRT)
			{
				RenderTexture.ReleaseTemporary(tempRT);
			}
			RenderTexture.ReleaseTemporary(tempRT2);
			
			UnityEngine.Object.DestroyImmediate(textGameObject);
			
			return resultTexture;
		}

		/// <summary>
		/// Runs the same mesh setup, sample rules and wrapping as RenderText and returns the
		/// measured width and height without rendering. Unlike RenderText, an empty string also
		/// returns zero.
		/// </summary>
		public Vector2 CalculateSize(string text, Font font, int fontSize, int renderSamples = 2, int wordwrapWidth = -1, bool centerAlign = false)
		{
			if (text == null || text.Equals(string.Empty))
			{
				return Vector2.zero;
			}

			//Set renderSamples to a bare minimum of 1
			renderSamples = Mathf.Max(renderSamples, 1);

			if (DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired 
				|| fontSize > 18) //18 larger than 32X32 NOA fontsize
			{
				renderSamples = 1;
			}

			// Set up the text object at a high resolution which will be scaled down for better quality
			GameObject textGameObject	= new GameObject("Text Game Object");
			textGameObject.transform.position = new Vector3(this.position.x, this.position.y, this.position.z + 100);
			TextMesh tm				= textGameObject.AddComponent<TextMesh>();
			tm.font					= font;
			tm.fontSize				= (int)Mathf.Pow(2, renderSamples) * fontSize;
			tm.text					= text;
			tm.characterSize			= 4;
			textGameObject.layer = 31;

			if (centerAlign)
				tm.alignment				= TextAlignment.Center;
			
			MeshRenderer mr			= textGameObject.GetComponent<MeshRenderer>();
			
			mr.material			= tm.font.material;
			
			if (wordwrapWidth > 0)
			{
				FitToWidth(tm, wordwrapWidth * (int)Mathf.Pow(2, renderSamples-1));
			}
			
			// Use the text's bounds to figure out the width and height needed for the render texture
			Vector3 size			= mr.bounds.size;
			
			int finalWidth			= (int)Mathf.Round(size.x) / (int)Mathf.Pow(2, renderSamples-1);
			int finalHeight			= (int)Mathf.Round(size.y) / (int)Mathf.Pow(2, renderSamples-1);
			Vector2 result = new Vector2(finalWidth, finalHeight);

			Object.DestroyImmediate(textGameObject);

			return result;
		}

		/// <summary>
		/// A power of two has a single set bit, so x &amp; (x - 1) clears it to zero, for example 8
		/// &amp; 7 = 0. Zero and negative values are rejected.
		/// </summary>
		public static bool IsPowerOfTwo(int x)
		{
			return x > 0 && (x & (x - 1)) == 0;
		}

		const int minTextureSize = 16;
		/// <summary>
		/// Examples: 0 or 1 return unchanged, 10 becomes 16, 16 stays 16, and 100 becomes 128, or
		/// 64 with roundToCeiling false.
		/// </summary>
		public static int MakePowerOfTwo(int x, bool roundToCeiling = true)
		{
			if (IsPowerOfTwo(x) && x >= minTextureSize)
			{
				return x;
			}
			if (x <= 1)
			{
				return x;
			}

			if (x < minTextureSize)
			{
				return minTextureSize;
			}

			int power = 1, lastpower = 1;
			while (x > power)
			{
				lastpower = power;
				power *= 2;
			}
			
			return roundToCeiling ? power : lastpower;
		}

		void OnDestroy()
		{
			Object.Destroy(this.myRenderCam);
			this.ClearPoolTextures();
		}

		/// <summary>
		/// Maps the listed enum values to point sizes; any other value falls back to the enum's
		/// underlying integer.
		/// </summary>
		int GetRealFontSize(LCFontSize size)
		{
			switch (size)
			{
				case LCFontSize._16:
					{
						return 16;
					}
				case LCFontSize._18:
					{
						return 18;
					}
					case LCFontSize._20:
					{
						return 20;
					}
					case LCFontSize._22:
					{
						return 22;
					}
					case LCFontSize._24:
					{
						return 24;
					}
					case LCFontSize._32:
					{
						return 32;
					}
					case LCFontSize._40:
					{
						return 40;
					}
					case LCFontSize._48:
					{
						return 48;
					}
			}
			
			return (int)size;
		}
		
		/// <summary>
		/// Leaves text that already fits untouched; otherwise it wraps each '\n'-separated line on
		/// its own and rejoins them with '\n'. wrapLine restores whatever the mesh held before it
		/// was called, so the cleared text grows one wrapped line at a time.
		/// </summary>
		public void FitToWidth(TextMesh textMesh, int wantedWidth)
		{
			Renderer renderer = textMesh.GetComponent<Renderer>();
			
			if (renderer.bounds.size.x <= wantedWidth)
				return; // already smaller
			
			string originalText = textMesh.text;
			textMesh.text = String.Empty; // temp clear, as wrapping depends on it
			
			string[] lines 	= originalText.Split(new char[] { '\n' });
			int lineCount 	= lines.Length;
			int count 		= 0;
			
			foreach (String l in lines)
			{
				count++;
				textMesh.text += wrapLine(textMesh, l, wantedWidth);
				if (count < lineCount)
					textMesh.text += '\n';
			}
		}
		
		/// <summary>
		/// Returns the line with '\n' inserted wherever it would exceed w. Each glyph is measured
		/// by putting it alone in the mesh and reading the renderer's bounds.
		/// </summary>
		private string wrapLine(TextMesh textMesh, String s, int w)
		{
			if (w == 0 || s.Length <= 0)
				return s;
			
			char[] letters 			= s.ToCharArray();
			char beforeLetter 		= ' ';
			float charWidth			= 0f;
			float wordWidth			= 0f;
			int currentLineLength 	= 0;
			String word 			= String.Empty;
			String wrappedLine 		= String.Empty;
			
			string prevText			= textMesh.text;
			int prevTextSize		= textMesh.fontSize;
			string prevFontName	    = textMesh.font.name;
			
			bool isChinese = DictionaryDeserializer.dictionary.Language.Equals("Chinese");
			char previousWord = '\n';
			for (int i=0; i<letters.Length; i++)
			{
				char ch					= letters[i];
				string keyName			= ch.ToString() + prevFontName + prevTextSize;
				
				// Widths are cached per character, font and size, so every earlier character in
				// the string is already cached by the time a later one needs it.
				if (charWidthDict.ContainsKey(keyName))
				{
					charWidth = (float)charWidthDict[keyName];
				}
				else
				{
					if (ch != ' ')
					{
						textMesh.text	= string.Empty + ch;
						charWidth		= textMesh.GetComponent<Renderer>().bounds.size.x;
					}
					else
					{
						// A space is measured between two copies of a neighbour, which is the
						// previous character or 'a' at the start, and twice that neighbour's width
						// is subtracted. The previous character's width is read straight from the
						// cache, which holds it from that character's own iteration.
						char bchar;
						float beforeFine = 0.0f;
						if(i>0)
						{	
							bchar = letters[i-1];
							String keypr = bchar.ToString() + prevFontName + prevTextSize;
							beforeFine = charWidthDict[keypr];	
						}
						else
						{
							float preBeforeFine = 0.0f;
							bchar = 'a';
							String keypreb = bchar.ToString() + prevFontName + prevTextSize;
							if(charWidthDict.ContainsKey(keypreb))
							{
								preBeforeFine = (float)charWidthDict[keypreb];
							}
							else
							{
								textMesh.text = string.Empty + bchar;
								preBeforeFine = textMesh.GetComponent<Renderer>().bounds.size.x;
								charWidthDict.Add(keypreb, preBeforeFine);
							}
							beforeFine = preBeforeFine;
						}
						
						textMesh.text	= string.Empty + bchar+ch+bchar;
						charWidth		= textMesh.GetComponent<Renderer>().bounds.size.x - 2*beforeFine;
						textMesh.text	= string.Empty + ch;
					}
					
					charWidthDict.Add(keyName, charWidth);
				}
				
				// Breaks can fall between any two characters. A character stays on the current
				// line if it fits, if it may not begin a line, or if the previous one may not end
				// a line. The language lists are copied again for each character.
				if (isChinese)
				{
					var mChineseCharsNotEnd = new List<char>(DictionaryDeserializer.chineseCharsNotEnd);
					var mChineseCharsNotBegin = new List<char>(DictionaryDeserializer.chineseCharsNotBegin);
					if (i == letters.Length - 1)
					{
						word += ch;
						wordWidth += charWidth;
					}
					if (currentLineLength + charWidth < w || mChineseCharsNotBegin.Contains(ch) || mChineseCharsNotEnd.Contains(previousWord))
					{
						currentLineLength = Mathf.RoundToInt(currentLineLength + charWidth);
						wrappedLine += ch;
					}
					else
					{
						currentLineLength = Mathf.RoundToInt(charWidth);
						wrappedLine += "\n" + ch;
					}
					previousWord = ch;
				}
				else
				{
					// A word carries its leading space, so an overflowing word has that space
					// replaced with the break. Example with w 80, letters 20 wide and a space 10
					// wide: in "ab cd", "ab" is flushed at 40, then " cd" at 50 would make 90, so
					// the result is "ab\ncd" with the line length reset to 50.
					if (ch == ' ' || i == letters.Length - 1)
					{
						if (ch != ' ')
						{
							word	+= ch.ToString();
							wordWidth +=charWidth;
						}
						
						if (currentLineLength + wordWidth < w)
						{
							currentLineLength = Mathf.RoundToInt(currentLineLength + wordWidth);
							wrappedLine += word;
						}
						else
						{
							currentLineLength = Mathf.RoundToInt(wordWidth);
							wrappedLine += word.Replace(" ", "\n");
						}
						word		= string.Empty;
						wordWidth 	= 0f;
					}
					
					word			+= ch.ToString();
					wordWidth		+= charWidth;
				}
			}
			
			// Restores the mesh text so that FitToWidth can keep appending to it.
			textMesh.text = prevText;
			return wrappedLine;
		}
}
