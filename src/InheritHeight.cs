/*
 * Every frame, sets this UI element's height to its first child's rect height and keeps its own
 * width.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class InheritHeight : MonoBehaviour {
	private RectTransform rectTransform;
    private void Awake()
    {
		rectTransform = GetComponent<RectTransform>();
    }
    // Update is called once per frame
    void Update()
    {
		UpdateHeightImmediate();
    }

	private void UpdateHeight()
	{
		float heightSum = 0;
		// Adds up the heights of all direct children, so three 50-unit children give a height of
		// 150.
		foreach (RectTransform Child in rectTransform)
			heightSum += Child.rect.height;

		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, heightSum);
	}
	private void UpdateHeightImmediate()
	{
		// With no children, the height is left unchanged.
		if (rectTransform.childCount > 0)
		{
			RectTransform child = rectTransform.GetChild(0) as RectTransform;
			if (child != null)
				rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, child.rect.height);
		}
	}
}
