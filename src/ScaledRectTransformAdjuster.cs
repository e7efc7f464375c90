/*
 * Stretches a RectTransform over its parent and enlarges it so that, once its own localScale
 * shrinks it, it covers exactly the parent rect; it runs from the Adjust context menu.
 */
using UnityEngine;

// ルートキャンバスで拡張が行われている場合に子階層の Image (Mask+Image)
// の RectTransform を拡張後の領域に合わせものです。

[ExecuteInEditMode]
public class ScaledRectTransformAdjuster : MonoBehaviour
{
	//================================================================================
	// Life Cycle
	//================================================================================
	//--------------------------------------------------------------------------------
	public RectTransform rectTransform
	{
		get {
			return GetComponent<RectTransform>();
		}
	}
	//--------------------------------------------------------------------------------
	public RectTransform parentRectTransform
	{
		get {
			Transform parent = transform.parent;
			if(parent != null) {
				return parent.GetComponent<RectTransform>();
			}
			return null;
		}
	}

	//--------------------------------------------------------------------------------
	// Publics
	//--------------------------------------------------------------------------------
	[ContextMenu("Adjust")]
	public void adjust()
	{
		RectTransform my = rectTransform;
		if(my == null) {
			return;
		}

		RectTransform parent = parentRectTransform;
		if(parent == null) {
			return;
		}

		Rect parentRect = parent.rect;

		// Extra size as a fraction of the parent: a scale of 0.5 gives 1, so the rect becomes
		// twice the parent and draws at parent size. A scale of 1 gives 0.
		float restoreRateX = ((1f / my.localScale.x) - 1f);
		float restoreRateY = ((1f / my.localScale.y) - 1f);

		my.anchorMin = Vector2.zero;
		my.anchorMax = Vector2.one;
		my.anchoredPosition = Vector2.zero;
		my.sizeDelta = new Vector2(parentRect.width * restoreRateX, parentRect.height * restoreRateY);
		// A centered pivot keeps the scaling centered on the parent.
		my.pivot = new Vector2(0.5f, 0.5f);
	}
}
