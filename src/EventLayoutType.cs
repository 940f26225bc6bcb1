/// <summary>
/// Where an event panel puts its header.
/// </summary>
public enum EventLayoutType
{
	HeaderTop,
	HeaderBottom
}
