/*
 * Sets the material of every Image below this object, at any depth, to the serialized material
 * when shifting up and clears it when shifting down. Shift covers the direct children and
 * Shift_Child recurses through their descendants; the root's own Image is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenderOrderShifter : MonoBehaviour 
{
	[SerializeField]
	private Material _orderShiftingMaterial;

	public void Shift(bool up)
	{
		for (int i = 0; i < this.transform.childCount; i++) 
		{
			Transform tr = this.transform.GetChild (i);

			Image image = tr.GetComponent<Image> ();

			if (image != null) 
			{
				image.material = up ? _orderShiftingMaterial : null;
			}

			Shift_Child (up, tr);
		}
	}

	void Shift_Child(bool up, Transform trParent)
	{
		for (int i = 0; i < trParent.childCount; i++) 
		{
			Transform tr = trParent.GetChild (i);

			Image image = tr.GetComponent<Image> ();

			if (image != null) 
			{
				image.material = up ? _orderShiftingMaterial : null;
			}

			Shift_Child (up, tr);
		}
	}
}
