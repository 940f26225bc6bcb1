/*
 * Plain float structs that mirror Unity vectors for serializing with Newtonsoft.Json; a Unity
 * vector converts to them implicitly, and Vector rebuilds one, marked JsonIgnore so it is not
 * written as an extra field.
 */
using Newtonsoft.Json;
using UnityEngine;

public struct JsonVector2
{
	public float x;
	public float y;

	public JsonVector2(Vector2 v)
	{
		x = v.x;
		y = v.y;
	}

	public static implicit operator JsonVector2(Vector2 v)
	{
		return new JsonVector2(v);
	}

	[JsonIgnore]
	public Vector2 Vector
	{
		get
		{
			return new Vector2(x, y);
		}
	}
}


public struct JsonVector3
{
	public float x;
	public float y;
	public float z;

	public JsonVector3(Vector3 v)
	{
		x = v.x;
		y = v.y;
		z = v.z;
	}

	public static implicit operator JsonVector3(Vector3 v)
	{
		return new JsonVector3(v);
	}

	[JsonIgnore]
	public Vector3 Vector
	{
		get
		{
			return new UnityEngine.Vector3(x, y, z);
		}
    }
}
