/*
 * Gives every IValidate a Validate method. Its body is empty.
 */
using Zenject;

public static class IValidateExtensions 
{
	public static void Validate(this IValidate @this)
	{
	}
}
