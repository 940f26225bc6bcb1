/*
 * Lets dragging be switched off: each drag handler forwards to the base only while Enabled is
 * true, and Start turns Enabled on after the base setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;

public class HorizontalScrollSnap_Enhanced : HorizontalScrollSnap
{
	protected override void Start ()
	{
		base.Start();
		Enabled = true;
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		if (Enabled) base.OnBeginDrag(eventData);
	}

	public override void OnDrag(PointerEventData eventData)
	{
		if (Enabled) base.OnDrag(eventData);
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		if (Enabled) base.OnEndDrag(eventData);
	}
}
