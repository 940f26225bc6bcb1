/// <summary>
/// Currency amounts of a contest reward, formatted as "HC: x, SC: y".
/// </summary>
public class ContestReward
{
    public int HardCurrency;
    public int SoftCurrency;

	public override string ToString()
	{
		return string.Format("HC: {0}, SC: {1}", HardCurrency, SoftCurrency);
	}
}
