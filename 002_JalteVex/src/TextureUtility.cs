/*
 * Composes image and text elements into one Unity texture, and renders strings to textures through
 * the shared text utility. Flattening gathers each element's Color32 pixels, either from a cache
 * keyed by texture instance ID or by rendering the label text. It blends them in array order into
 * a transparent buffer, writes that buffer into a new canvas, compresses it and passes it to the
 * optional callback, all before returning. The pixel cache and the list of created canvases are
 * shared state: Update prunes cache entries that have sat idle too long, TryDestroySafely and
 * DestroyAllAliveTextures release canvases, and OnDestroy clears everything. A separate
 * bitmap-font path parses glyph metrics from XML resources and lays out characters with wrapping
 * and centering to measure labels.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TextureUtility : UniqueMonoBehaviour {

	/// <summary>
	/// Number of text renders between updates of the published average render time: the average is
	/// written on the 100th, 200th, 300th render and so on.
	/// </summary>
	private const int numberToDisplayStats = 100;
    private int numberRenderedTextTextures = 0;
    /// <summary>
    /// Total milliseconds spent in RenderText since start. Because it is never reset, the published
    /// average covers every render so far, not just the latest 100.
    /// </summary>
    private float globalTime = 0.0f;
    /// <summary>
    /// One stopwatch is reused for every render. It is started and read only while the textUtility
    /// lock is held, and reset after each read, so each reading covers exactly one RenderText call.
    /// </summary>
    private System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

    #region public

    #region delegates

    /// <summary>
    /// Receives the finished canvas. In the flatten path it is invoked from
    /// ApplyThreadedFlattendTexture before FlattenTextureThreaded returns.
    /// </summary>
    public delegate void TextureCompleteEvent(Texture2D result);

    #endregion
    #region fields

    public bool DrawAverageCallsPerSecond = true;
    public TextureFormat TextureFormat = TextureFormat.RGBA32;
    /// <summary>
    /// A cached pixel buffer that has not been requested through GetPixels32 for longer than this
    /// many seconds is removed by the next pruning pass in Update.
    /// </summary>
    public float AutoDisposeThresholdSeconds = 10.0f;
    /// <summary>
    /// Update prunes only on frames whose Time.frameCount is a multiple of this value; with 500 the
    /// pass runs on frames 500, 1000, 1500 and so on.
    /// </summary>
    public int AutoDisposeIntervalFrames = 500;
    public FilterMode canvasFilterMode;
    public Color32 canvasDefaultColor = new Color32(0, 0, 0, 0);
    public int canvasAnisotropicLevel = 1;

    #endregion
    #region methods

    /// <summary>
    /// Flattens synchronously. The returned canvas already holds the composed pixels, unless the
    /// format check in ApplyThreadedFlattendTexture rejects it, in which case the canvas is
    /// returned blank.
    /// </summary>
    public Texture2D FlattenTexture(int canvasWidth, int canvasHeight, FlattenTextureData[] elements, bool cacheColorBuffers = true, bool onlyPOT = false, bool makeNoLongerReadable = true) {
        return FlattenTexture(canvasWidth, canvasHeight, elements, cacheColorBuffers, onlyPOT, makeNoLongerReadable, null);
    }

    /// <summary>
    /// Follows the same path as FlattenTexture and differs only by the callback. The private
    /// FlattenTexture calls the compositing step directly, so onCompleteCallback runs on the
    /// calling thread before this method returns.
    /// </summary>
    public Texture2D FlattenTextureThreaded(TextureCompleteEvent onCompleteCallback, int canvasWidth, int canvasHeight, FlattenTextureData[] elements, bool cacheColorBuffers = true, bool onlyPOT = false, bool makeNoLongerReadable = true) {
        return FlattenTexture(canvasWidth, canvasHeight, elements, cacheColorBuffers, onlyPOT, makeNoLongerReadable, onCompleteCallback);
    }

    /// <summary>
    /// Convenience overload that discards the measured text size and forwards the callback to the
    /// private TextToTexture2D.
    /// </summary>
    public Texture2D TextToTexture2DThreaded(TextureCompleteEvent onCompleteCallback, string text, Color color, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1, bool onlyPOT = true, bool makeNoLongerReadable = true, bool centerAlign = false) {
        int finalWidth, finalHeight;
        return TextToTexture2D(text, out finalWidth, out finalHeight, color, fontSize, font, wordWrapWidth, onlyPOT, makeNoLongerReadable, centerAlign, onCompleteCallback);
    }

    /// <summary>
    /// Like the overload above, but also returns the measured text width and height through the out
    /// parameters.
    /// </summary>
    public Texture2D TextToTexture2DThreaded(TextureCompleteEvent onCompleteCallback, string text, out int finalWidth, out int finalHeight, Color color, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1, bool onlyPOT = true, bool makeNoLongerReadable = true, bool centerAlign = false) {
        return TextToTexture2D(text, out finalWidth, out finalHeight, color, fontSize, font, wordWrapWidth, onlyPOT, makeNoLongerReadable, centerAlign, onCompleteCallback);
    }

    /// <summary>
    /// Non-callback overload that discards the measured size; it forwards to the out-parameter
    /// version.
    /// </summary>
    public Texture2D TextToTexture2D(string text, Color color, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1, bool onlyPOT = true, bool makeNoLongerReadable = true, bool centerAlign = false) {
        int finalWidth, finalHeight;
        return TextToTexture2D(text, out finalWidth, out finalHeight, color, fontSize, font, wordWrapWidth, onlyPOT, makeNoLongerReadable, centerAlign);
    }

    public Texture2D TextToTexture2D(string text, out int finalWidth, out int finalHeight, Color color, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1, bool onlyPOT = true, bool makeNoLongerReadable = true, bool centerAlign = false) {
        return TextToTexture2D(text, out finalWidth, out finalHeight, color, fontSize, font, wordWrapWidth, onlyPOT, makeNoLongerReadable, centerAlign, null);
    }

    /// <summary>
    /// Shared body of every TextToTexture2D overload. It returns null with zero sizes for null or
    /// empty text; otherwise it delegates to textUtility.RenderText and records timing statistics.
    /// FlattenTexture calls it with usedForFlattening set to true.
    /// </summary>
    private Texture2D TextToTexture2D(string text, out int finalWidth, out int finalHeight, Color color, LCFontSize fontSize, LCFont font, int wordWrapWidth, bool onlyPOT, bool makeNoLongerReadable, bool centerAlign, TextureCompleteEvent onCompleteCallback, bool usedForFlattening = false) {
        if (text == null || text == string.Empty) {
            finalWidth = 0;
            finalHeight = 0;
            return null;
        }
        // Verdana selects VerdanaFont; every other LCFont value falls back to NoaFont.
        Font fontToUse = this.NoaFont;
        if (font == LCFont.Verdana) {
            fontToUse = this.VerdanaFont;
        }

        // The lock on the shared textUtility instance keeps one render at a time through this
        // class. It also keeps the stopwatch and the counters consistent when several callers
        // render at once.
        lock (DalneRix.Instance.textUtility) {
            stopWatch.Start();
            Texture2D canvas = DalneRix.Instance.textUtility.RenderText(text, out finalWidth, out finalHeight, color, fontToUse, GetRealFontSize(fontSize), renderSamples, makeNoLongerReadable, onlyPOT, wordWrapWidth, centerAlign, usedForFlattening);
            stopWatch.Stop();
            float newTime = stopWatch.ElapsedMilliseconds;
            stopWatch.Reset();
            globalTime += newTime;
            numberRenderedTextTextures++;

            // Example: if the first 100 renders took 5000 ms in total, the average is 5000 / 100 =
            // 50 ms, which is published as 0.05 seconds.
            if (numberRenderedTextTextures % numberToDisplayStats == 0) {
                float averageNewTime = globalTime / (float)numberRenderedTextTextures;
                averageNewTime /= 1000f;
                DalneRix.Instance.debugMaster.averageRenderText = averageNewTime;
            }
            return canvas;
        }


    }

    
    /// <summary>
    /// Maps the font-size enum to the point size passed to RenderText and CalculateSize: _16 gives
    /// 16, _48 gives 48.
    /// </summary>
    private int GetRealFontSize(LCFontSize size) {

        switch (size) {
            case LCFontSize._16:
                return 16;
            case LCFontSize._18:
                return 18;
            case LCFontSize._20:
                return 20;
            case LCFontSize._22:
                return 22;
            case LCFontSize._24:
                return 24;
            case LCFontSize._32:
                return 32;
            case LCFontSize._40:
                return 40;
            case LCFontSize._48:
                return 48;
            // Any value not listed falls back to the enum's underlying integer.
            default: return (int)size;
        }
    }

    /// <summary>
    /// Drops every cached pixel buffer and its timestamp. Later GetPixels32 calls then read pixels
    /// from the textures again.
    /// </summary>
    public void ClearCachedPixelBuffers(bool callGC = true) {
        if (pixel32Buffers != null) {
            pixel32Buffers.Clear();
        }
        if (pixel32BufferTimestamps != null) {
            pixel32BufferTimestamps.Clear();
        }

        // Forces a full collection across all generations so the released arrays are reclaimed
        // right away. OnDestroy relies on this default.
        if (callGC) {
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }
    }

    #endregion

    #endregion
    #region private

    #region nested structures

    /// <summary>
    /// Carries everything the compositing step needs. colorBuffers runs parallel to elements: index
    /// i holds the pixels for elements[i], or null when that element has no texture.
    /// </summary>
    private class FlattenTextureThreadData {
        public FlattenTextureData[] elements;
        public Color32[][] colorBuffers;
        public Texture2D canvas;
        public int canvasWidth;
        public int canvasHeight;
        public bool cacheColorBuffers;
        public bool makeNoLongerReadable;
        public TextureCompleteEvent onComplete;
    }

    #endregion
    #region fields

    /// <summary>
    /// Counts canvases finished in the current one-second window. ApplyThreadedFlattendTexture
    /// increments it, Update resets it, and OnGUI displays it.
    /// </summary>
    private int callsPerSecondCount = 0;
    private float callsPerSecondTime = 0;

    /// <summary>
    /// Font map names are appended to these paths: font Noa at size _24 is named "Noa_24", so its
    /// bitmap loads from "BitmapFonts/bitmaps/Noa_24" and its metrics from
    /// "BitmapFonts/xml/Noa_24".
    /// </summary>
    public string BitmapResourcesPath = "BitmapFonts/bitmaps/";
    public string XmlResourcesPath = "BitmapFonts/xml/";

    /// <summary>
    /// Fonts handed to textUtility for rendering and measuring. The bitmap-font path in
    /// TextToPixelBuffers does not use them.
    /// </summary>
    [UnityEngine.SerializeField]
    private Font NoaFont;
    [UnityEngine.SerializeField]
    private Font VerdanaFont;

    /// <summary>
    /// Lazily built cache holding one entry per font and size pair. Each entry keeps glyph metrics
    /// and pixel buffers, and ClearCachedFontMaps empties it.
    /// </summary>
    [HideInInspector]
    private List<FontMapData> fontMapData = new List<FontMapData>();

    /// <summary>
    /// Passed to RenderText on every text render.
    /// </summary>
    [UnityEngine.SerializeField]
    private int renderSamples = 2;

    /// <summary>
    /// Pixel arrays cached by texture instance ID. GetPixels32 returns the same array instance on
    /// each hit, so callers must not modify it.
    /// </summary>
    private Dictionary<int, Color32[]> pixel32Buffers = new Dictionary<int, Color32[]>();
    /// <summary>
    /// Last-access time, in realtimeSinceStartup seconds, for each key in pixel32Buffers. Update
    /// compares it against AutoDisposeThresholdSeconds.
    /// </summary>
    private Dictionary<int, float> pixel32BufferTimestamps = new Dictionary<int, float>();
    
    /// <summary>
    /// Canvases created by flattening. Only these are destroyed by TryDestroySafely and
    /// DestroyAllAliveTextures, and GetPixels32 never caches their pixels.
    /// </summary>
    private List<Texture2D> newCanvasTracking = new List<Texture2D>();

    #endregion
    #region methods

    /// <summary>
    /// Prepares the pixels for each element, then composes them immediately. As a side effect it
    /// writes alignment and texture sizes back into label elements of the caller's array. A null or
    /// empty element array returns null without creating a canvas.
    /// </summary>
    private Texture2D FlattenTexture(int canvasWidth, int canvasHeight, FlattenTextureData[] elements, bool cacheColorBuffers, bool onlyPOT, bool makeNoLongerReadable, TextureCompleteEvent onCompleteCallback) {
        if (elements == null || elements.Length == 0) {
            return null;
        }

        // With onlyPOT set, both canvas dimensions are passed through MathHelper.MakePowerOfTwo
        // before the canvas is created. The compositing step therefore uses the adjusted size.
        if (onlyPOT) {
            canvasWidth = MathHelper.MakePowerOfTwo(canvasWidth, true);
            canvasHeight = MathHelper.MakePowerOfTwo(canvasHeight, true);
        }

        Texture2D canvas = GetEmptyCanvas(canvasWidth, canvasHeight);

        FlattenTextureThreadData flattenInfo = new FlattenTextureThreadData();
        flattenInfo.canvas = canvas;
        flattenInfo.cacheColorBuffers = cacheColorBuffers;
        flattenInfo.canvasWidth = canvasWidth;
        flattenInfo.canvasHeight = canvasHeight;
        flattenInfo.elements = elements;
        flattenInfo.colorBuffers = new Color32[elements.Length][];
        flattenInfo.makeNoLongerReadable = makeNoLongerReadable;
        flattenInfo.onComplete = onCompleteCallback;

        // Elements without hasTexture keep a null colorBuffers slot, and the compositing loop
        // skips them unless they carry label text.
        for (int i = 0; i < elements.Length; i++) {
            if (elements[i].hasTexture) {

                // A label element with no texture yet is rendered here. An element that already
                // has a texture is read through the pixel cache, even if it is flagged for text.
                if (elements[i].needsToRenderText && elements[i].texture == null) {
                    int labelActualWidth = 0, labelActualHeight = 0;
                    // Passes onlyPOT true and makeNoLongerReadable false, so GetPixels32 can still
                    // read the label texture on the next line. The final true marks the call as
                    // used for flattening.
                    Texture2D labelTexture = TextToTexture2D(elements[i].labelText, out labelActualWidth, out labelActualHeight, elements[i].labelColor, elements[i].labelFontSize, elements[i].labelFont, elements[i].labelWordWrapWidth, true, false, elements[i].labelCenterAlign, null, true);

                    if (labelTexture != null) {
                        flattenInfo.colorBuffers[i] = labelTexture.GetPixels32();
                        DalneRix.Instance.textUtility.StoreTexture(labelTexture);
                        // The alignment size is the measured text extent and drives anchor
                        // positioning, while the texture size is the real label texture's
                        // dimensions and drives the blend stride and clipping.
                        elements[i].alignmentWidth = labelActualWidth;
                        elements[i].alignmentHeight = labelActualHeight;
                        elements[i].textureWidth = labelTexture.width;
                        elements[i].textureHeight = labelTexture.height;
                    }
                }
                else {
                    // An image element's pixels come from the instance-ID cache, which is filled
                    // on first use when cacheColorBuffers is true.
                    flattenInfo.colorBuffers[i] = GetPixels32(elements[i].texture, flattenInfo.cacheColorBuffers);
                }


            }
        }
        // The compositing step is called directly on this thread, so the canvas is complete and
        // any callback has already fired when this method returns.
        FlattenTextureThreaded(flattenInfo);

        return canvas;
    }

    /// <summary>
    /// Runs once per frame. It resets the per-second call counter and, on selected frames, prunes
    /// cached pixel buffers that have sat idle longer than AutoDisposeThresholdSeconds.
    /// </summary>
    private void Update() {

        // Releasing the space key logs the list of tracked flattened canvases.
        if (Input.GetKeyUp(KeyCode.Space)) {
            TrackFlattendTextures();
        }
        // Starts a new one-second window once more than a second has passed. This reset happens
        // only while DrawAverageCallsPerSecond is on.
        if (this.DrawAverageCallsPerSecond && Time.realtimeSinceStartup - this.callsPerSecondTime > 1.0f) {
            this.callsPerSecondTime = Time.realtimeSinceStartup;
            this.callsPerSecondCount = 0;
        }

        // Float modulo of the frame count. A zero interval gives NaN, which never equals zero, so
        // no pruning runs in that case.
        if ((float)Time.frameCount % (float)this.AutoDisposeIntervalFrames == 0.0f) {
            float timestampNow = Time.realtimeSinceStartup;
            // IDs are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws.
            List<int> idsToRemove = new List<int>();

            foreach (KeyValuePair<int, float> pair in this.pixel32BufferTimestamps) {

                if (timestampNow - pair.Value > this.AutoDisposeThresholdSeconds) {
                    idsToRemove.Add(pair.Key);
                }
            }

            if (idsToRemove.Count > 0) {
                foreach (int id in idsToRemove) {
                    this.pixel32Buffers.Remove(id);
                    this.pixel32BufferTimestamps.Remove(id);
                }
            }
        }
    }

    /// <summary>
    /// Sums four bytes per cached Color32. For example, one cached 256x256 texture counts 65536 * 4
    /// = 262144 bytes.
    /// </summary>
    private int CalcBufferedBytes() {
        int sum = 0;
        foreach (KeyValuePair<int, Color32[]> pair in this.pixel32Buffers) {
            sum += pair.Value.Length * 4;
        }
        return sum;
    }

    /// <summary>
    /// Releases tracked canvases first, then the font map caches, and finally the pixel buffers
    /// together with a forced garbage collection.
    /// </summary>
    private void OnDestroy() {
        DestroyAllAliveTextures();
        ClearCachedFontMaps();
        ClearCachedPixelBuffers();
    }

    /// <summary>
    /// Draws the calls-per-second counter in a 150x35 box at the bottom-right corner, only when the
    /// debug master's ShowOnGUI flag and DrawAverageCallsPerSecond are both set.
    /// </summary>
    private void OnGUI() {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) {
            return;
        }

        if (this.DrawAverageCallsPerSecond) {

            GUI.depth = -1000;
            GUI.Label(new Rect(Screen.width - 150, Screen.height - 35, 150, 35), "CPS: " + this.callsPerSecondCount);
        }
    }

    /// <summary>
    /// Returns txt unchanged. TextToPixelBuffers passes all of its text through this method before
    /// layout.
    /// </summary>
    public string cleanString(string txt) {
        string cleanString = txt;

        return cleanString;
    }

    /// <summary>
    /// Lays out text with the bitmap font maps and returns one positioned buffer per drawn glyph,
    /// with the overall extent in finalWidth and finalHeight. Coordinates start at 0,0 and y grows
    /// with each row. Characters missing from the font, line breaks and spaces at a line start
    /// produce no buffer.
    /// </summary>
    private CharPixelBuffer[] TextToPixelBuffers(string txt, out int finalWidth, out int finalHeight, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1, bool centerAlign = false) {


        string useTxt = cleanString(txt);
        CharPixelBuffer[] charPixelBuffers = new CharPixelBuffer[useTxt.Length];
        finalWidth = finalHeight = 0;

        // Font maps are looked up by font and size. A miss loads the bitmap and XML once and
        // appends the result, so later calls reuse it.
        FontMapData fontMap = fontMapData.Find(item => item.font == font && item.fontSize == fontSize);
        if (fontMap == null) {
            fontMap = new FontMapData();
            fontMap.font = font;
            fontMap.fontSize = fontSize;
            fontMap.fontMapName = font.ToString() + fontSize.ToString();
            fontMap.fontTexture = Resources.Load(BitmapResourcesPath + fontMap.fontMapName) as Texture2D;
            // Fills the glyph metrics and per-glyph Color pixel buffers from the XML named after
            // the font map and from the loaded bitmap.
            cacheTextureInfo(XmlResourcesPath + fontMap.fontMapName, ref fontMap.charInfo, fontMap.fontTexture, ref fontMap.pixelBuffers);

            foreach (KeyValuePair<int, CharInfo> pair in fontMap.charInfo) {
                // Row height is the tallest glyph plus one. Two consecutive line breaks advance by
                // this amount to leave an empty line.
                fontMap.charMaxHeight = Mathf.Max(fontMap.charMaxHeight, pair.Value.h + 1);
            }

            foreach (KeyValuePair<int, Color[]> pixelPair in fontMap.pixelBuffers) {
                fontMap.pixelBuffers32.Add(pixelPair.Key, ColorToColor32(pixelPair.Value));
            }

            fontMapData.Add(fontMap);
        }

        char newLineChar = "\n".ToCharArray()[0];
        char carriageReturnChar = "\r".ToCharArray()[0];
        char spaceChar = " ".ToCharArray()[0];
        int x = 0, y = 0;
        int currentRowIndex = 0;
        int currentCharIndex = 0;
        bool newLineFlag = false;
        // Holds the glyph indices where rows start, beginning with 0. Centering uses consecutive
        // entries as row ranges.
        List<int> rowCounters = new List<int>() { 0 };
        bool currentCharNeedWordWarp = false;

        for (int i = 0; i < useTxt.Length; i++) {
            char c = useTxt[i];
            int temp = c;

            // With wrapping on, the code measures the xadvance of the characters after the current
            // one up to the next space, line break or the end of the text. It starts a new row if
            // that run would pass x beyond wordWrapWidth - 20; for example, with a width of 200
            // the threshold is 180.
            if (wordWrapWidth != -1) {
                // first check if next word really needs a wordwrap

                int lookaheadX = x;
                for (int j = currentCharIndex + 1; j < useTxt.Length; j++) {
                    char lookaheadChar = useTxt[j];

                    if (lookaheadChar == spaceChar || lookaheadChar == newLineChar
                        || temp == carriageReturnChar || j == useTxt.Length - 1) {

                        if (fontMap.charInfo.ContainsKey(lookaheadChar) && lookaheadX > wordWrapWidth - 20) {
                            y = finalHeight;
                            x = 0;
                            currentCharNeedWordWarp = true;
                        }
                        break;
                    }
                    else if (fontMap.charInfo.ContainsKey(lookaheadChar)) {
                        CharInfo lookaheadCharInfo = fontMap.charInfo[lookaheadChar];
                        lookaheadX += lookaheadCharInfo.xadvance;
                    }
                }
            }


            // The first line break moves y to the bottom of the tallest glyph placed so far. A
            // second break in a row adds charMaxHeight more to create a blank line. Either way x
            // returns to 0.
            if (temp == newLineChar || temp == carriageReturnChar) {
                currentCharNeedWordWarp = true;
                if (newLineFlag) {
                    x = 0;
                    y = finalHeight + fontMap.charMaxHeight;
                }
                else {
                    y = finalHeight;
                    x = 0;
                    newLineFlag = true;
                }

                currentCharIndex++;
                continue;
            }
            else if (x == 0 && temp == spaceChar) {
                // A space at the start of a row is dropped, and the next glyph is marked as the
                // start of a row for centering.
                currentCharNeedWordWarp = true;
                newLineFlag = false;
                continue;
            }

            newLineFlag = false;


            // The glyph is placed at the pen x plus its xoffset on the current row's y, then the
            // pen advances by xadvance.
            if (fontMap.charInfo.ContainsKey(temp)) {
                CharInfo charInfo = fontMap.charInfo[temp];
                int t = x + charInfo.xoffset;
                CharPixelBuffer charPixelBuffer = new CharPixelBuffer();
                charPixelBuffer.buff = fontMap.pixelBuffers[temp];
                charPixelBuffer.buff32 = fontMap.pixelBuffers32[temp];
                charPixelBuffer.x = t;
                charPixelBuffer.y = y;
                charPixelBuffer.w = charInfo.w;
                charPixelBuffer.h = charInfo.h;

                // Extents grow to cover the right and bottom edges of every placed glyph.
                finalWidth = Mathf.Max(finalWidth, t + charInfo.w);
                finalHeight = Mathf.Max(finalHeight, y + charInfo.h);

                // currentRowIndex counts placed glyphs, not rows, so the buffers stay packed with
                // no gaps for skipped characters.
                charPixelBuffers[currentRowIndex] = charPixelBuffer; // add new entry

                x += charInfo.xadvance;

                // Records the index of the first glyph after a wrap or line break, which marks a
                // new row range.
                if (centerAlign) {
                    if (currentCharNeedWordWarp) {
                        rowCounters.Add(currentRowIndex);
                        currentCharNeedWordWarp = false;
                    }
                }

                currentRowIndex++;
            }
            else {
                // Unknown characters are logged and produce no glyph, which leaves the pen
                // position unchanged.
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Emergency, "Missing Key: " + fontSize + ", " + font.ToString() + ", char: " + c);
            }

            currentCharIndex++;
        }

        // Trims the array to the number of glyphs actually placed. The array was sized for the
        // full text length.
        if (currentRowIndex != charPixelBuffers.Length) {
            System.Array.Resize(ref charPixelBuffers, currentRowIndex);
        }

        // Closes the last row with the final glyph count. Centering runs only when rowCounters has
        // more than two entries, meaning at least two row ranges.
        if (centerAlign) {
            rowCounters.Add(currentRowIndex);
            if (rowCounters.Count > 2) {
                for (int i = 1; i < rowCounters.Count; i++) {
                    int startIndex = rowCounters[i - 1];
                    int endIndex = rowCounters[i];
                    if (endIndex - startIndex > 0) {

                        // Row width spans from the first glyph's x to the last glyph's right edge.
                        // With finalWidth 200 and a row 120 wide, each glyph in the row shifts
                        // right by (200 - 120) / 2 = 40.
                        float rowWidth = charPixelBuffers[endIndex - 1].x + charPixelBuffers[endIndex - 1].w - charPixelBuffers[startIndex].x;
                        int shiftValue = (int)((finalWidth - rowWidth) / 2);

                        for (int k = startIndex; k < endIndex; k++) {
                            charPixelBuffers[k].x += shiftValue;
                        }
                    }

                }

            }
        }
        return charPixelBuffers;
    }

    /// <summary>
    /// Converts float colors to bytes by scaling by 255 and truncating, so 0.5 becomes 127.
    /// </summary>
    private Color32[] ColorToColor32(Color[] buff) {
        int Length = buff.Length;
        Color32[] results = new Color32[Length];

        int index = Length;
        float multiplyFactor = 255;

        while (--index > -1) {
            Color c = buff[index];
            results[index] = new Color32((byte)(c.r * multiplyFactor), (byte)(c.g * multiplyFactor), (byte)(c.b * multiplyFactor), (byte)(c.a * multiplyFactor));
        }

        return results;
    }

    /// <summary>
    /// Parses every child of the first "font/chars" node into a CharInfo keyed by its id attribute,
    /// then copies each glyph's rectangle out of the bitmap. Unrecognised attributes are ignored,
    /// and int.Parse throws on non-numeric values.
    /// </summary>
    private void cacheTextureInfo(string xmlFileName, ref Dictionary<int, CharInfo> characterInfo, Texture2D srcTexture, ref Dictionary<int, Color[]> pixelsToCache) {
        TextAsset bitmapInfoXML = Resources.Load(xmlFileName) as TextAsset;

        XmlDocument dom = new XmlDocument();
        dom.LoadXml(bitmapInfoXML.text);

        XmlNodeList stuff = dom.SelectNodes("font/chars");
        XmlNode charNodes = stuff[0];

        characterInfo = new Dictionary<int, CharInfo>();
        foreach (XmlNode node in charNodes) {
            CharInfo currentCharInfo = new CharInfo();

            foreach (XmlAttribute attrib in node.Attributes) {
                if (attrib.Name == "id") {
                    currentCharInfo.id = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "x") {
                    currentCharInfo.x = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "y") {
                    currentCharInfo.y = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "width") {
                    currentCharInfo.w = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "height") {
                    currentCharInfo.h = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "xoffset") {
                    currentCharInfo.xoffset = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "yoffset") {
                    currentCharInfo.yoffset = int.Parse(attrib.Value);
                }
                else if (attrib.Name == "xadvance") {
                    currentCharInfo.xadvance = int.Parse(attrib.Value);
                }
            }
            // A duplicate id makes Dictionary.Add throw, which stops loading of that font map.
            characterInfo.Add(currentCharInfo.id, currentCharInfo);
        }

        foreach (KeyValuePair<int, CharInfo> pair in characterInfo) {
            int id = pair.Key;
            CharInfo info = pair.Value;
            int width = info.w;
            int height = info.h;
            int xOffset = info.x;
            // The XML measures y from the top of the bitmap, while GetPixels counts rows from the
            // bottom. For example, in a bitmap 256 high, a glyph with y 10 and height 20 starts at
            // row 256 - 10 - 20 = 226.
            int yOffset = srcTexture.height - info.y - height;
            try {
                pixelsToCache[id] = srcTexture.GetPixels(xOffset, yOffset, width, height);
            }
            catch (System.Exception e) {
                // A failed read is logged with the texture name, and that glyph gets no pixel
                // buffer.
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Emergency, srcTexture.name + "\n" + e.Message);
            }
        }

    }

    /// <summary>
    /// Composes all elements into one buffer in array order, so later elements draw over earlier
    /// ones. It also builds a debug name from the image texture names and the label texts. Despite
    /// its name, it is called directly from FlattenTexture.
    /// </summary>
    private void FlattenTextureThreaded(object threadArgument) {

        FlattenTextureThreadData flattenInfo = (FlattenTextureThreadData)threadArgument;
        string flattendTextureName = "flattendTexture_";
        // New Color32 values default to 0,0,0,0, so the canvas starts fully transparent.
        Color32[] destBuff = new Color32[flattenInfo.canvasWidth * flattenInfo.canvasHeight];

        lock (flattenInfo) {

            for (int i = 0; i < flattenInfo.elements.Length; i++) {
                FlattenTextureData element = flattenInfo.elements[i];

                // Image elements are those with a texture and a null label. They are blended at
                // their own x and y using their stored texture size.
                if (element.hasTexture && element.labelText == null) {
                    BlendPixelBuffers(flattenInfo.colorBuffers[i], destBuff, element.x, element.y, element.textureWidth, element.textureHeight, flattenInfo.canvasWidth, flattenInfo.canvasHeight, element.alpha);
                    flattendTextureName += "_" + element.textureName;
                }

                // Label elements are positioned by their anchor using the measured text size, then
                // blended with the label texture's full size.
                if (element.labelText != null && element.labelText != string.Empty) {
                    Vector2 position = CalcLabelPosition(element, element.alignmentWidth, element.alignmentHeight);

                    BlendPixelBuffers(flattenInfo.colorBuffers[i], destBuff, Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), element.textureWidth, element.textureHeight, flattenInfo.canvasWidth, flattenInfo.canvasHeight, element.alpha);
                    // Only the first 25 characters of each label go into the canvas name.
                    flattendTextureName += "_" + element.labelText.Substring(0, Mathf.Min(element.labelText.Length, 25));
                }
            }

        }
        // Runs after the lock is released and uploads the composed buffer into the canvas.
        ApplyThreadedFlattendTexture(flattenInfo, destBuff, flattendTextureName, flattenInfo.makeNoLongerReadable);
    }

    /// <summary>
    /// Writes the buffer into the canvas and finalizes it, tracks the canvas for later destruction,
    /// invokes the callback, then clears the references held by flattenInfo.
    /// </summary>
    private void ApplyThreadedFlattendTexture(FlattenTextureThreadData flattenInfo, Color32[] destBuff, string canvasName, bool makeNoLongerReadable) {
        // This checks the format GetEmptyCanvas gave the canvas. If it does not match, the pixels
        // are never written and no callback is made.
        if (flattenInfo.canvas.format != this.TextureFormat) {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.Emergency, "FlattenTexture - Wrong Format! : " + flattenInfo.canvas.format + ", name: " + flattenInfo.canvas.name);
            return;
        }

        flattenInfo.canvas.SetPixels32(destBuff);
        // High-quality runtime compression happens before Apply. Apply does not rebuild mipmaps
        // and, when makeNoLongerReadable is set, drops the CPU-side pixel copy.
        flattenInfo.canvas.Compress(true);
        flattenInfo.canvas.Apply(false, makeNoLongerReadable);
        this.callsPerSecondCount++;

        // A canvas is named and tracked only once, so TryDestroySafely and DestroyAllAliveTextures
        // can find it later.
        if (!this.newCanvasTracking.Contains(flattenInfo.canvas)) {
            flattenInfo.canvas.name = canvasName;
            this.newCanvasTracking.Add(flattenInfo.canvas);
        }

        if (flattenInfo.onComplete != null) {
            flattenInfo.onComplete(flattenInfo.canvas);
        }

        // Dropping these references releases the element array, the pixel buffers and the canvas
        // from the data object once the work is done.
        flattenInfo.cacheColorBuffers = false;
        flattenInfo.canvas = null;
        flattenInfo.colorBuffers = null;
        flattenInfo.elements = null;
    }

    /// <summary>
    /// Converts an element's anchor point into the top-left corner of its label in the top-down
    /// coordinates that BlendPixelBuffers expects. The offsets come from the element's
    /// alignmentWidth and alignmentHeight. Example: LowerCenter at (100, 50) with a size of 40x20
    /// gives (100 - 20, 50 - 20) = (80, 30).
    /// </summary>
    public static Vector2 CalcLabelPosition(FlattenTextureData element, int finalWidth, int finalHeight) {
        int alignX = 0;
        int alignY = 0;
        int usex = element.x;
        int usey = element.y;

        switch (element.labelAlignment) {
            case TextAnchor.LowerCenter:
                alignX = usex - element.alignmentWidth / 2;
                alignY = usey - element.alignmentHeight;
                
                break;
            case TextAnchor.LowerLeft:
                alignX = usex;
                alignY = usey - element.alignmentHeight;
                break;
            case TextAnchor.LowerRight:
                alignX = usex - element.alignmentWidth;
                alignY = usey - element.alignmentHeight;
                break;
            case TextAnchor.MiddleCenter:
                alignX = usex - element.alignmentWidth / 2;
                alignY = usey - element.alignmentHeight / 2;
                break;
            case TextAnchor.MiddleLeft:
                alignX = usex;
                alignY = usey - element.alignmentHeight / 2;
                break;
            case TextAnchor.MiddleRight:
                alignX = usex - element.alignmentWidth;
                alignY = usey - element.alignmentHeight / 2;
                break;
            case TextAnchor.UpperCenter:
                alignX = usex - element.alignmentWidth / 2;
                alignY = usey;
                break;
            case TextAnchor.UpperLeft:
                alignX = usex;
                alignY = usey;
                break;
            case TextAnchor.UpperRight:
                alignX = usex - element.alignmentWidth;
                alignY = usey;
                break;
        }
        return new Vector2(alignX, alignY);
    }

    /// <summary>
    /// Alpha-blends a source rectangle into a destination buffer, clipping it to the destination
    /// bounds. The x and y values measure from the top-left corner, while both buffers store their
    /// rows bottom-up, as Unity's GetPixels32 does.
    /// </summary>
    public static void BlendPixelBuffers(Color32[] sourceBuff, Color32[] destBuff, int soureX, int sourceY, int sourceWidth, int sourceHeight, int destWidth, int destHeight, float alpha = 1.0f) {

        // Rectangles lying wholly past the right or bottom edge, or wholly before the left or top
        // edge, are skipped.
        if (soureX >= destWidth || sourceY >= destHeight) {
            return;
        }

        if (soureX + sourceWidth < 0 || sourceY + sourceHeight < 0) {
            return;
        }

        // Flips y to bottom-up rows. For example, with a 256-high destination, a source 32 high
        // placed at y 20 starts at row 256 - 20 - 32 = 204.
        sourceY = destHeight - sourceY - sourceHeight;

        // Clipping example: at x -10 with width 64, the copy starts at destination column 0 and
        // source column 10, ends at source column 64, and so copies 54 columns.
        int startX = Mathf.Max(0, soureX);
        int startY = Mathf.Max(0, sourceY);

        int startCropX = Mathf.Max(0, -soureX);
        int startCropY = Mathf.Max(0, -sourceY);

        int endCropX = Mathf.Min(sourceWidth, destWidth - soureX);
        int endCropY = Mathf.Min(sourceHeight, destHeight - sourceY);

        Color32 color;

        byte transparent = 0;
        bool alphaNotZero = alpha != 0;

        // Both loops count down from the last cropped row and column. Each destination pixel is
        // written at most once per call, so the order does not change the result.
        int temp = endCropY - startCropY;
        while (--temp >= 0) {
            int destY = (startY + temp) * destWidth;
            int sourceY2 = (startCropY + temp) * sourceWidth;

            int temp2 = endCropX - startCropX;
            while (--temp2 >= 0) {
                int destIndex = startX + temp2 + destY;
                int sourceIndex = startCropX + temp2 + sourceY2;

                Color32 destColor = destBuff[destIndex];
                color = sourceBuff[sourceIndex];

                // Fully transparent source pixels leave the destination untouched.
                if (color.a == transparent) {
                    continue;
                }
                else if (destColor.a == transparent) {
                    // Over an empty destination pixel, the source color is copied with its alpha
                    // scaled by the alpha parameter. For example, a source alpha of 200 with alpha
                    // 0.5 gives 100.
                    if (alphaNotZero) {
                        destBuff[destIndex] = new Color32(color.r, color.g, color.b, (byte)(color.a * alpha));
                    }
                    else {
                        destBuff[destIndex] = color;
                    }
                }
                else {
                    // Over an existing pixel, the effective source opacity is its alpha fraction
                    // times the alpha parameter. A value of exactly 1 replaces the pixel outright.
                    float alphaDest = ((float)color.a / 255) * alpha;
                    if (alphaDest != 1.0f) {

                        float newAlpha = ((float)destColor.a / 255f) * alpha;
                        // The colors are lerped by the source opacity, and the result keeps the
                        // larger alpha. For example, a source alpha of 128 over a destination
                        // alpha of 255 with alpha 1 gives a halfway color mix and keeps alpha 255.
                        if (alphaDest > newAlpha) {
                            Color32 lerpCol = Color32.Lerp(destColor, color, alphaDest);
                            lerpCol.a = System.Convert.ToByte(alphaDest * 255);
                            destBuff[destIndex] = lerpCol;
                        }
                        else {
                            Color32 lerpCol = Color32.Lerp(destColor, color, alphaDest);
                            lerpCol.a = destColor.a;
                            destBuff[destIndex] = lerpCol;
                        }
                    }
                    else {
                        destBuff[destIndex] = color;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a copy in which every pixel takes the given RGB, and its alpha becomes the original
    /// alpha times color.a; for example, 0.5 * 0.8 = 0.4. The input array is not modified.
    /// </summary>
    public Color[] ColorizePixelBuffer(Color[] pixels, Color color) {
        Color[] results = new Color[pixels.Length];
        System.Array.Copy(pixels, results, pixels.Length);
        float newR = color.r;
        float newG = color.g;
        float newB = color.b;
        float newA = color.a;

        int index = results.Length;

        while (--index > -1) {
            results[index] = new Color(newR, newG, newB, results[index].a * newA);
        }

        return results;
    }

    /// <summary>
    /// Measures the label through the bitmap-font layout without centering and returns the full
    /// extent of the placed glyphs.
    /// </summary>
    public Vector2 CalcLabelSize(FlattenTextureData element) {
        int finalWidth = 0, finalHeight = 0;
        CharPixelBuffer[] charPixelBuffers = TextToPixelBuffers(element.labelText, out finalWidth, out finalHeight, element.labelFontSize, element.labelFont, element.labelWordWrapWidth);
        return new Vector2(finalWidth, finalHeight);
    }

    /// <summary>
    /// Measures with textUtility.CalculateSize and the Unity font chosen like TextToTexture2D,
    /// passing 2 and no centering.
    /// </summary>
    public Vector2 CalcLabelSize(string text, LCFontSize fontSize = LCFontSize._24, LCFont font = LCFont.Noa, int wordWrapWidth = -1) {
        Font fontToUse = this.NoaFont;
        if (font == LCFont.Verdana) {
            fontToUse = this.VerdanaFont;
        }

        Vector2 calc = DalneRix.Instance.textUtility.CalculateSize(text, fontToUse, GetRealFontSize(fontSize), 2, wordWrapWidth, false);

        return calc;
    }

    /// <summary>
    /// Combines the anchored position from CalcLabelPosition with the size from CalculateSize. A
    /// null element or empty label returns a zero Rect.
    /// </summary>
    public Rect CalcLabelRect(FlattenTextureData element) {

        if (element == null || element.labelText == null || element.labelText == string.Empty) {
            return new Rect();
        }

        int finalWidth = 0, finalHeight = 0;

        Vector2 pos = CalcLabelPosition(element, finalWidth, finalHeight);

        Font fontToUse = this.NoaFont;
        if (element.labelFont == LCFont.Verdana) {
            fontToUse = this.VerdanaFont;
        }

        Vector2 size = DalneRix.Instance.textUtility.CalculateSize(element.labelText, fontToUse, GetRealFontSize(element.labelFontSize), 2, element.labelWordWrapWidth, element.labelCenterAlign);

        return new Rect(pos.x, pos.y, size.x, size.y);

    }

    /// <summary>
    /// Creates a new Texture2D in the configured format and applies the anisotropic level and filter mode to it.
    /// </summary>
    public Texture2D GetEmptyCanvas(int width, int height) {


        // Passing false for mipmaps creates no mip chain; the canvas takes the pixel format from
        // the TextureFormat field.
        Texture2D canvas = new Texture2D(width, height, this.TextureFormat, false);

        canvas.anisoLevel = this.canvasAnisotropicLevel;
        canvas.filterMode = this.canvasFilterMode;

        return canvas;
    }

    /// <summary>
    /// Returns a texture's Color32 pixels, reusing the array cached under its instance ID. It logs
    /// a warning and returns null for a null texture.
    /// </summary>
    public Color32[] GetPixels32(Texture2D source, bool cacheColorBuffers = true) {
        if (source == null) {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, "Source is null");
            return null;
        }
        int sourceID = source.GetInstanceID();
        // A hit refreshes the timestamp, so buffers in regular use survive the pruning in Update.
        if (this.pixel32Buffers.ContainsKey(sourceID)) {
            // re-cache timestamp
            this.pixel32BufferTimestamps[sourceID] = Time.realtimeSinceStartup;
            return this.pixel32Buffers[sourceID];
        }
        else {
            // cache new buffer

            Color32[] returnPixels = source.GetPixels32();

            // A miss is cached only when requested, and never for a canvas this class created;
            // those pixels are read fresh on every call.
            if (cacheColorBuffers) {
                if (!this.newCanvasTracking.Contains(source)) {
                    this.pixel32Buffers.Add(sourceID, returnPixels);
                    this.pixel32BufferTimestamps.Add(sourceID, Time.realtimeSinceStartup);
                }

            }

            return returnPixels;
        }


    }

    /// <summary>
    /// Destroys a canvas created by flattening, removes its cached pixels, stops tracking it and
    /// sets the reference to null. Any other texture is left alone unless unloadAllResources is
    /// set, in which case it is unloaded as an asset and the reference is kept.
    /// </summary>
    public void TryDestroySafely(ref Texture2D texture, bool unloadAllResources = false) {

        if (texture == null) {
            return;
        }

        if (this.newCanvasTracking.Contains(texture)) {
            int textureID = texture.GetInstanceID();
            if (this.pixel32Buffers.ContainsKey(textureID)) {
                this.pixel32Buffers.Remove(textureID);
                this.pixel32BufferTimestamps.Remove(textureID);
            }
            UnityEngine.Object.Destroy(texture);
            this.newCanvasTracking.Remove(texture);
            texture = null;
        }
        else {
            if (unloadAllResources) {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, "About to unload: " + texture.name, texture);
                Resources.UnloadAsset(texture);
            }
        }
    }

    /// <summary>
    /// Destroys every tracked canvas, logs how many there were and empties the tracking list.
    /// References held elsewhere then point to destroyed objects.
    /// </summary>
    public void DestroyAllAliveTextures() {
        if (newCanvasTracking == null) {
            return;
        }

        foreach (Texture2D texture in this.newCanvasTracking) {
            Destroy(texture);
        }
        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, "Destroyed " + this.newCanvasTracking.Count + " flattend textures! Please pay attention to NULL-ref errors!");

        this.newCanvasTracking.Clear();
    }

    /// <summary>
    /// Disposes each cached font map and empties the list, so the next layout reloads fonts from
    /// Resources.
    /// </summary>
    public void ClearCachedFontMaps() {
        foreach (FontMapData data in this.fontMapData) {
            data.Dispose();
        }

        this.fontMapData.Clear();
    }

    /// <summary>
    /// Logs the tracked canvases that still exist. Because Unity's null comparison is true for
    /// destroyed objects, the count named missing actually counts the canvases still alive.
    /// </summary>
    [ContextMenu("Track Flattend Textures!")]
    public void TrackFlattendTextures() {

        string stringHolder = string.Empty;
        int i = newCanvasTracking.Count;
        int missing = 0;
        while (--i > -1) {
            Texture2D t2d = newCanvasTracking[i];
            if (t2d != null) {
                stringHolder += "        still alive: " + t2d.name + "\n";
                missing++;
            }
        }
        string logtext = "--- Start tracking Flattend Textures ( " + missing + "/" + newCanvasTracking.Count + " alive/flattend so far.";
        logtext += stringHolder;
        logtext += "--- End tracking Flattend Textures ---\n";
        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, logtext);
    }
    #endregion
    #endregion
}
