/*
 * Forwards a reflection lookup of a method on obj, by name and argument types, to UnityEventBase;
 * null means no match.
 */
using System; using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

public class DiUnityEventBase : IUnityEventBase
{
	public MethodInfo GetValidMethodInfo (object obj, string functionName, Type[] argumentTypes)
	{
	return UnityEventBase.GetValidMethodInfo(obj, functionName, argumentTypes);
	}
}
