/*
 * Forwards display queries and settings to Unity's static Screen behind IScreen: resolution, size,
 * dpi, full screen, autorotation, orientation and sleep timeout. Values are read and written live,
 * without caching.
 */
using UnityEngine;

public class DiScreen : IScreen {
  public DiScreen () {
  }

  /// <summary>
  /// A preferredRefreshRate of 0 expresses no preference, and the shorter overload leaves the rate
  /// to Unity.
  /// </summary>
  public void SetResolution (int width, int height, bool fullscreen, int preferredRefreshRate) {
    Screen.SetResolution (width, height, fullscreen, preferredRefreshRate);
  }

  public void SetResolution (int width, int height, bool fullscreen) {
    Screen.SetResolution (width, height, fullscreen);
  }

  public Resolution[] resolutions {
    get {
      return Screen.resolutions;
    }
  }

  public Resolution currentResolution {
    get {
      return Screen.currentResolution;
    }
  }

  public int width {
    get {
      return Screen.width;
    }
  }

  public int height {
    get {
      return Screen.height;
    }
  }

  /// <summary>
  /// Is 0 when the device cannot report its density.
  /// </summary>
  public float dpi {
    get {
      return Screen.dpi;
    }
  }

  public bool fullScreen {
    get {
      return Screen.fullScreen;
    }
    set {
      Screen.fullScreen = value;
    }
  }

  /// <summary>
  /// The autorotate flags only matter while orientation is AutoRotation.
  /// </summary>
  public bool autorotateToPortrait {
    get {
      return Screen.autorotateToPortrait;
    }
    set {
      Screen.autorotateToPortrait = value;
    }
  }

  public bool autorotateToPortraitUpsideDown {
    get {
      return Screen.autorotateToPortraitUpsideDown;
    }
    set {
      Screen.autorotateToPortraitUpsideDown = value;
    }
  }

  public bool autorotateToLandscapeLeft {
    get {
      return Screen.autorotateToLandscapeLeft;
    }
    set {
      Screen.autorotateToLandscapeLeft = value;
    }
  }

  public bool autorotateToLandscapeRight {
    get {
      return Screen.autorotateToLandscapeRight;
    }
    set {
      Screen.autorotateToLandscapeRight = value;
    }
  }

  public ScreenOrientation orientation {
    get {
      return Screen.orientation;
    }
    set {
      Screen.orientation = value;
    }
  }

  /// <summary>
  /// Takes a time in seconds or a SleepTimeout constant such as NeverSleep.
  /// </summary>
  public int sleepTimeout {
    get {
      return Screen.sleepTimeout;
    }
    set {
      Screen.sleepTimeout = value;
    }
  }
}
