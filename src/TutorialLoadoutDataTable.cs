using System.Collections.Generic;

/// <summary>
/// Tutorial loadouts by id, from DataFiles/tutorialLoadoutData.json.
/// </summary>
public class TutorialLoadoutDataTable : Dictionary<string, TutorialLoadoutData>
{
}
