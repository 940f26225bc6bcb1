/// <summary>
/// Integer change carrying previous and current quest progress, with a constructor that forwards
/// both values to the base.
/// </summary>
public class QuestProgressChange : Change<int>
{
	public QuestProgressChange() {}
	public QuestProgressChange(int previous, int current) : base(previous, current) {}
}
