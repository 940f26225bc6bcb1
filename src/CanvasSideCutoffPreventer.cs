/*
 * On screens more than 1.8 times taller than wide, such as 1080 by 2160 (ratio 2.0), Awake sets
 * the CanvasScaler match weight to 0.73, leaning toward height.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class CanvasSideCutoffPreventer : MonoBehaviour
{
	private void Awake()
	{
		if (((float)Screen.height / (float)Screen.width) > 1.8f)
		{
			this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.73f;
		}
	}
}
