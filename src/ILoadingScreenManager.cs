/// <summary>
/// Turns the loading screen on or off and feeds it a write-only progress value.
/// </summary>
public interface ILoadingScreenManager {
    bool Enabled { get; set; }
    float Progress { set; }
}
