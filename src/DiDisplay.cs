/*
 * Exposes Unity's static Display list and main display. RelativeMouseAt maps a raw mouse position
 * to one relative to the display under it, with that display's index returned in z.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDisplay : IDisplay
{
    public DiDisplay()
    {
    }
    public Vector3 RelativeMouseAt(Vector3 inputMouseCoordinates)
    {
        return Display.RelativeMouseAt(inputMouseCoordinates);
    }
    public Display main
    {
        get
        {
            return Display.main;
        }
    }
    public Display[] displays
    {
        get
        {
            return Display.displays;
        }
        set
        {
            Display.displays = value;
        }
    }
}
