/*
 * Declares an untyped parameter object that menu controllers get and set.
 */
using UnityEngine;

public interface IMenuControllerParameters
{
	object MenuParams { get; set; }
}
