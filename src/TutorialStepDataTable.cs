using System.Collections.Generic;

/// <summary>
/// Tutorial steps by step id, from DataFiles/tutorialStepData.json.
/// </summary>
public class TutorialStepDataTable : Dictionary<string, TutorialStepData>
{
}
