/// <summary>
/// Kind of quest.
/// </summary>
public enum QuestType
{
	Daily,
	Event
}
