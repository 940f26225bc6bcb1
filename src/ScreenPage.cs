/// <summary>
/// Front-end page by its index in the page scroller.
/// </summary>
public enum ScreenPage
{
	Fortress = 1
}
