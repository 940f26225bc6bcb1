/*
 * Records which container and slot index a Slot object stands for.
 */
using UnityEngine;

[RequireComponent(typeof(Slot))]
public class SlotInventoryTarget : MonoBehaviour {
	public IContainer Container {get; set;}
	public int Index {get; set;}
}
