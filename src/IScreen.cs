/*
 * Wraps the display settings of Unity's Screen class: resolution queries and changes, fullscreen,
 * the autorotation orientations allowed, the current orientation and the sleep timeout.
 */
using UnityEngine;


public interface IScreen
{
	void SetResolution ( int width , int height , bool fullscreen , int preferredRefreshRate );

	void SetResolution ( int width , int height , bool fullscreen );

	Resolution[] resolutions { get; }

	Resolution currentResolution { get; }

	int width { get; }

	int height { get; }

	float dpi { get; }

	bool fullScreen { get; set; }

	bool autorotateToPortrait { get; set; }

	bool autorotateToPortraitUpsideDown { get; set; }

	bool autorotateToLandscapeLeft { get; set; }

	bool autorotateToLandscapeRight { get; set; }

	ScreenOrientation orientation { get; set; }

	int sleepTimeout { get; set; }
}
