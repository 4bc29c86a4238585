/// <summary>
/// Two axis values, Horizontal and Vertical, with no combined option.
/// </summary>
public enum AxisRawStick
{
    Horizontal,
    Vertical
}
