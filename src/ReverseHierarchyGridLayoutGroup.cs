using UIGridLayoutGroup = UnityEngine.UI.GridLayoutGroup;

/// <summary>
/// Controls the container layout so the containments start from max index and decrement.
/// </summary>
public class ReverseHierarchyGridLayoutGroup : UIGridLayoutGroup
{
  public override void CalculateLayoutInputHorizontal()
  {
    base.CalculateLayoutInputHorizontal();
    // The children collected by the base are reversed, so the last child is placed first.
    rectChildren.Reverse();
  }
}
