/// <summary>
/// Four named inputs numbered 0 to 3, from Stick to Jump.
/// </summary>
public enum ButtonsGame
{
    Stick,
    Attack,
    Settings,
    Jump
}
