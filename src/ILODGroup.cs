/// <summary>
/// Exposes a read-write cross-fade animation duration for a level-of-detail group.
/// </summary>
public interface ILODGroup {
    float crossFadeAnimationDuration { get; set; }
}
