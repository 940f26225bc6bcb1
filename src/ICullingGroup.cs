/*
 * Declares a generic EraseSwapBack over an array with the size passed by ref, so the call can
 * change the caller's count.
 */
using UnityEngine;

public interface ICullingGroup {

	void EraseSwapBack<T>(int index, T[] myArray, ref int size);
}
