/*
 * Unity PropertyAttribute carrying a Type, given at construction, for its field.
 */
using UnityEngine;
using System;
public class BitMaskAttribute : PropertyAttribute 
{
	public Type PropertyType;
	public BitMaskAttribute( Type aType )
	{
		PropertyType = aType;
	}
}
