/*
 * A Graphic that draws nothing, because its mesh is emptied after building, yet it still counts as
 * a UI raycast target.
 */
using UnityEngine.UI;

public class RaycastTarget : Graphic
{
	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);
		vh.Clear();
	}
}
