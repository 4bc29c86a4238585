/// <summary>
/// Three joystick modes, with Fixed as the default zero value.
/// </summary>
public enum JoystickType {
	Fixed, 
	Floating, 
	Dynamic
}
