/// <summary>
/// Toggles VR and mirroring to the device view, and sets the VR render scale.
/// </summary>
public interface IVRSettings
{
	bool enabled { get; set; }

	bool showDeviceView { get; set; }

	float renderScale { get; set; }
}
