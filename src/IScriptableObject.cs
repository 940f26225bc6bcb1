/*
 * Creates ScriptableObject instances by class name, by System.Type or by generic type argument.
 */
using UnityEngine;

public interface IScriptableObject
{
	ScriptableObject CreateInstance(string className);

	ScriptableObject CreateInstance(System.Type type);

	T CreateInstance<T>() where T : ScriptableObject;
}
