/// <summary>
/// Kind of front-end event.
/// </summary>
public enum EventDataType
{
	News
}
