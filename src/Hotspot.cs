/// <summary>
/// Named point on a unit; a value's lower-cased name gives the child "hotspot_" + name.
/// </summary>
public enum Hotspot
{
	Body,
	Attack,
	Core
}
