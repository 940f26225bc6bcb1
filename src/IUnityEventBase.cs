/*
 * Finds a MethodInfo on an object by function name and argument types.
 */
using System;
using System.Reflection;


public interface IUnityEventBase
{
	MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes);
}
