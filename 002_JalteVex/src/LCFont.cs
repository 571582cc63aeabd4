/// <summary>
/// List of fonts to be used
/// </summary>
public enum LCFont
{
    Verdana,
    Noa
}

/// <summary>
/// List of font sizes to use
/// </summary>
public enum LCFontSize
{
    /// <summary>
    /// Names show the sizes, but _16 is 0, so a value is not a size.
    /// </summary>
    _16,
    _18,
    _20,
    _22,
    _24,
    _32,
    _40,
    _48
}
