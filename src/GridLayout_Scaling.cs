/*
 * A grid layout that resizes cells to fill its width for a fixed column count, or its height for a
 * fixed row count. It overwrites cellSize after each base layout input pass.
 */
using UIGridLayoutGroup = UnityEngine.UI.GridLayoutGroup;

/// <summary>
/// As per http://answers.unity3d.com/questions/1096433/how-can-i-dynamically-resize-cells-in-a-gridlayout.html
/// </summary>
public class GridLayout_Scaling : UIGridLayoutGroup
{

  #region Overrides
  public override void CalculateLayoutInputHorizontal()
	{
		base.CalculateLayoutInputHorizontal();

		if(constraint == Constraint.FixedColumnCount)
		{
			// With a width of 400, spacing.x of 10 and 3 columns, each cell is (400 - 30) / 3,
			// about 123.3, wide; spacing is subtracted once per column.
			var x = (rectTransform.GetWidth() - (spacing.x * constraintCount)) / constraintCount;
			cellSize = cellSize.WithX(x);
		}
	}

	public override void CalculateLayoutInputVertical()
	{
		base.CalculateLayoutInputVertical();

		if(constraint == Constraint.FixedRowCount)
		{
			var y = (rectTransform.GetHeight() - (spacing.y * constraintCount)) / constraintCount;
			cellSize = cellSize.WithY(y);
		}
	}
  #endregion

}
