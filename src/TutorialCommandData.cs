/// <summary>
/// One command of a tutorial step, with its text parameter.
/// </summary>
public class TutorialCommandData
{
	public TutorialCommandType commandType;
	public string commandParameter;
}
