/// <summary>
/// Instance access to UnityEngine.Display's main display, the display array and mapping mouse
/// coordinates with RelativeMouseAt.
/// </summary>
public interface IDisplay
{
	UnityEngine.Vector3 RelativeMouseAt (UnityEngine.Vector3 inputMouseCoordinates);
	
	UnityEngine.Display main { get; }
	UnityEngine.Display[] displays { get; set; }
}
