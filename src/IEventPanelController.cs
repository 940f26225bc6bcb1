/*
 * Keyed by a settable EventId and filled in one showcase call with top and bottom titles and
 * descriptions, a visibility flag for each layout, an image path, a link URL and a tab index.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IEventPanelController
{
	string EventId { get; set; }
	void UpdateEvent_Showcase(string eventId, string bottomTitle, string topTitle, string bottomDesc, string topDesc, bool showBottomLayout, bool showTopLayout, string imagePath, string linkUrl, int linkTabIndex);
}
