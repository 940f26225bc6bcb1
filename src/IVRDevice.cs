/*
 * Reports whether a VR device is present, gives its model name and gives a native pointer to it.
 */
using System;

public interface IVRDevice
{
	System.IntPtr GetNativePtr();

	bool isPresent { get; }

	string model { get; }
}
