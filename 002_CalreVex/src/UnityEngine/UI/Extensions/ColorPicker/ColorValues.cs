namespace UnityEngine.UI.Extensions.ColorPicker
{
    /// <summary>
    /// Color channels and HSV components a color picker can edit.
    /// </summary>
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    };
}
