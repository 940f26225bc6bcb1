/// <summary>
/// Describes one event entry: id, type, ordering index, layout, localization keys, background and
/// link targets.
/// </summary>
public class EventData
{
	public string eventId;
	public EventDataType eventType;
	public int index;
	public EventLayoutType layoutType;
	public string titleLocKey;
	public string descLocKey;
	public string backgroundUrl;
	public string backgroundImage;
	public string linkUrl;
	public int linkTabIndex;
}
