/// <summary>
/// Kind of input InputManager polls for.
/// </summary>
public enum InputType
{
	ButtonDown
}
