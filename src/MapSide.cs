/// <summary>
/// Left or right half of the map, as the server lays it out and as this client sees it.
/// </summary>
public static class MapSide
{
	public enum ServerSide
	{
		Left,
		Right
	}

	public enum ClientSide
	{
		Left,
		Right
	}
}
