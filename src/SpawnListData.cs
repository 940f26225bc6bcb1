/// <summary>
/// Units an ability effect spawns: count of unitId.
/// </summary>
public class SpawnListData
{
	public string unitId;
	public int count;
}
