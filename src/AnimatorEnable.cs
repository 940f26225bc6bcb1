/*
 * Fires the Animator's "Active" trigger whenever this object is enabled.
 */
using UnityEngine;

public class AnimatorEnable : MonoBehaviour
{
	private void OnEnable()
	{
		Animator component = base.gameObject.GetComponent<Animator>();
		if (component != null)
		{
			component.SetTrigger("Active");
		}
	}
}
