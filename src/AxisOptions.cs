/// <summary>
/// Three axis choices, with Both as the default zero value.
/// </summary>
public enum AxisOptions {
    Both, 
    Horizontal,
    Vertical
}
