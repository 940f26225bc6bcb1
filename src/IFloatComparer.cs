/// <summary>
/// Compares an expected and an actual float within an error bound, in a plain and a relative form.
/// </summary>
public interface IFloatComparer
{
	bool AreEqual(float expected, float actual, float error);
	bool AreEqualRelative(float expected, float actual, float error);
}
