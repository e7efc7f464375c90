using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Outline that draws the mesh copied at divisions points around a circle of radius thickness
/// instead of just 4 corners.
/// </summary>
public class uGUIOutlineCustom : Outline {

	public const uint defaultDivisions = 8;

	#region プロパティ

	/// <summary>
	/// Width of the outline.
	/// </summary>

	[SerializeField]
	[Range( 0.0f, 1.0f )]
	private float _thickness;

	public float thickness {
		get { return _thickness; }
		set {
			_thickness = value;
			if( graphic != null ) graphic.SetVerticesDirty();
		}
	}

	/// <summary>
	/// Number of divisions (points on the circle) used to create the outline. Lower values are less expensive to build.
	/// </summary>

	[SerializeField]
	private uint _divisions = defaultDivisions;

	public uint divisions {
		get { return _divisions; }
		set {
			_divisions = value;
			if( graphic != null ) graphic.SetVerticesDirty();
		}
	}
	#endregion

	public override void ModifyMesh( VertexHelper vh ) {

		if( !IsActive() ) return;

		// Calculate outline directions.
		var verts = new System.Collections.Generic.List<UIVertex>();
		vh.GetUIVertexStream( verts );

		// The stream grows by one copy of the original per division, so capacity is reserved up
		// front.
		var neededCapacity = verts.Count * (int)divisions;
		if( verts.Capacity < neededCapacity ) verts.Capacity = neededCapacity;

		float increment = 2f * Mathf.PI / divisions;

		int start = 0;
		int end = verts.Count;
		for( int i = 0 ; i < divisions ; ++i ) {
			// Move vertex in a circle.
			float rad = increment * i + Mathf.PI * 0.25f;
			float diffX = thickness * Mathf.Cos( rad );
			float diffY = thickness * Mathf.Sin( rad );

			// Each pass copies the original vertices and places the offset copy behind them.
			ApplyShadowZeroAlloc( verts, effectColor, start, verts.Count, diffX, diffY );
			start = end;
			end = verts.Count;
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream( verts );
	}

	protected override void Awake() {
		base.Awake();

		//Outlineは小さいフォントだとノイズが出るので、
		//枠線はダイナミックフォントにしか掛けない
		var text = GetComponent<Text>();
		var font = text != null ? text.font : null;

		//フォントの種類がダイナミックでない場合はOutlineを掛けない
		if( text == null
			|| font != null && font.dynamic == false )
			Destroy( this );

	}

	protected override void Start() {

		base.Start();
	}
}
