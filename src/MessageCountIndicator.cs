/*
 * Shows a message count badge. The counter and its background appear only for counts above zero,
 * and any count of 99 or more reads "99". OnEnable reapplies the stored count, so a value set
 * while disabled shows when the badge is enabled again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageCountIndicator : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _counter;

	[SerializeField]
	private Image _background;

	private int _count;

	public MessageCountIndicator()
	{
	}

	private void OnEnable()
	{
		this.UpdateCounter();
	}

	public void SetCounter(int count)
	{
		this._count = count;
		this.UpdateCounter();
	}

	private void UpdateCounter()
	{
		this._counter.gameObject.SetActive(this._count > 0);
		this._background.gameObject.SetActive(this._count > 0);
		this._counter.SetText((this._count < 99 ? this._count.ToString() : "99"));
	}
}
