/*
 * A positioned health bar with enable, disable, show and hide calls and a write-only fill color.
 */
using UnityEngine;

public interface IHealthBar : ITransform {
	void Enable();
	void Disable();
	void Show();
	void Hide();
	Color FillColor { set; }
}
