using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Binds the type names in a peer's network message only to the game's own types, the engine's,
/// and arrays and generic collections of those, so a message cannot make any other type.
/// </summary>
public class NetworkMessageSerializationBinder : ISerializationBinder
{
	readonly DefaultSerializationBinder _defaultBinder = new DefaultSerializationBinder();

	public Type BindToType(string assemblyName, string typeName)
	{
		Type type = _defaultBinder.BindToType(assemblyName, typeName);
		if (!IsAllowed(type))
		{
			throw new JsonSerializationException("Type not allowed in a network message: " + typeName);
		}
		return type;
	}

	public void BindToName(Type serializedType, out string assemblyName, out string typeName)
	{
		_defaultBinder.BindToName(serializedType, out assemblyName, out typeName);
	}

	static bool IsAllowed(Type type)
	{
		if (type.IsArray)
		{
			return IsAllowed(type.GetElementType());
		}
		if (type.IsGenericType && !type.IsGenericTypeDefinition)
		{
			return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
		}
		return type.Assembly == typeof(NetworkMessageSerializationBinder).Assembly
			|| type.Assembly == typeof(UnityEngine.Vector3).Assembly
			|| type.IsPrimitive
			|| type == typeof(string)
			|| type == typeof(object)
			|| type.Namespace == "System.Collections.Generic";
	}
}
