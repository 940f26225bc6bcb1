/*
 * Turns on the single image that matches the given OnlineStatus and hides the other two. A status
 * matching none of the three hides all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineStatusView : MonoBehaviour
{
	[SerializeField]
	private Image _onlineImage;

	[SerializeField]
	private Image _offlineImage;

	[SerializeField]
	private Image _inBattleImage;

	public OnlineStatusView()
	{
	}

	public void DisplayStatus(OnlineStatus onlineStatus)
	{
		this._onlineImage.gameObject.SetActive(onlineStatus == OnlineStatus.Online);
		this._offlineImage.gameObject.SetActive(onlineStatus == OnlineStatus.Offline);
		this._inBattleImage.gameObject.SetActive(onlineStatus == OnlineStatus.InBattle);
	}
}
