/*
 * Lays out children in reverse hierarchy order by reversing rectChildren after the base pass.
 */
using VerticalLayoutGroup = UnityEngine.UI.VerticalLayoutGroup;

public class ReverseHierarchyVerticalLayoutGroup : VerticalLayoutGroup
{
	public override void CalculateLayoutInputHorizontal ()
	{
		base.CalculateLayoutInputHorizontal();
		rectChildren.Reverse();
	}
}
