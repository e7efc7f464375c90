/*
 * Tiles a sprite background horizontally so it keeps covering the camera view. Start measures the
 * sprite and spawns enough child copies side by side to span the camera width. LateUpdate then
 * shifts the whole strip by one tile whenever its right or left end comes into view. Without a
 * SpriteRenderer, or with the pivot outside the sprite, no copies are made and nothing moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoopingBackground : MonoBehaviour {
	private float _offsetLeft = 1.0f;
	private float _offsetRight = 1.0f;
	private float _width = 1.0f;
	private List<GameObject> _mirrors = new List<GameObject>();

	/// <summary>
	/// Copies sit in this transform's local space, so world sizes are divided by the world x scale.
	/// </summary>
	private float unscaledOffsetLeft { get{
		return this._offsetLeft / this.transform.lossyScale.x;
	} }
	private float unscaledOffsetRight { get{
		return this._offsetRight / this.transform.lossyScale.x;
	} }
	private float unscaledWidth { get{
		return this._width / this.transform.lossyScale.x;
	} }

	private Camera mainCamera { get{
		return SingletonGameObject<GameSceneManager>.instance.currentScene.mainCamera;
	} }

	private GameObject rightEndObject { get{
		return 0 < this._mirrors.Count ? this._mirrors[this._mirrors.Count - 1] : this.gameObject;
	} }

	/// <summary>
	/// Both ends are measured relative to the camera: the left from this object, the right from the
	/// last copy.
	/// </summary>
	private float leftEndPosition { get{
		return ( this.transform.position - this.mainCamera.transform.position ).x - this._offsetLeft;
	} }

	private float rightEndPosition { get{
		return ( this.rightEndObject.transform.position - this.mainCamera.transform.position ).x + this._offsetRight;
	} }

	private void Start() {
		// The main image has to use the sprite render.
		SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer>();
		if( spriteRenderer == null ) {
			return;
		}

		Bounds bounds = spriteRenderer.bounds;
		Vector3 center = bounds.center - this.transform.position;
		this._width = bounds.size.x;
		// Distances from the transform position to the sprite's left and right edges; a sprite 8
		// wide centred on its pivot gives 4 and 4.
		this._offsetLeft = 0.5f * this._width - center.x;
		this._offsetRight = 0.5f * this._width + center.x;
		if( this._offsetLeft < 0.0f ) {
			return;
		}
		if( this._offsetRight < 0.0f ) {
			return;
		}

		AbstractScene scene = SingletonGameObject<GameSceneManager>.instance.currentScene;
		Camera camera = scene.mainCamera;
		float width = camera.calcOrthographicWidthHalf() * 2.0f;
		// A view 20 wide with tiles 8 wide gives 3 copies at local x 8, 16 and 24, beside the
		// original.
		int mirrorCount = Mathf.CeilToInt( width / this.unscaledWidth );
		GameObject mirror = null;
		for( int i = 0; i < mirrorCount; ++i ) {
			Vector3 localPosition = new Vector3( this.unscaledWidth * ( i + 1 ), 0.0f, 0.0f );
			if( mirror == null ) {
				// The first copy is cloned from this object, so its LoopingBackground is removed
				// to stop it spawning copies of its own; later copies clone that stripped copy and
				// keep its name.
				mirror = Instantiate( this.gameObject, localPosition, this.transform.localRotation ) as GameObject;
				foreach( LoopingBackground source in mirror.GetComponents<LoopingBackground>() ) {
					DestroyImmediate( source );
				}
			} else {
				string name = mirror.name;
				mirror = Instantiate( mirror, localPosition, this.transform.localRotation ) as GameObject;
				mirror.name = name;
			}
			mirror.transform.SetParent( this.transform, false );
			mirror.transform.localScale = Vector3.one;
			this._mirrors.Add( mirror );
		}
	}

	private void LateUpdate() {
		if( this._mirrors.Count == 0 ) {
			return;
		}
		
		float width = this.mainCamera.calcOrthographicWidthHalf();
		// When the right end lies inside the half view width, the strip moves right by one tile;
		// otherwise, when the left end lies inside the view, it moves left.
		if( this.rightEndPosition <= width ) {
			Vector3 localPosition = this.transform.localPosition;
			localPosition.x += this.unscaledWidth * this.transform.localScale.x;
			this.transform.localPosition = localPosition;
		} else if( this.leftEndPosition >= -width ) {
			Vector3 localPosition = this.transform.localPosition;
			localPosition.x -= this.unscaledWidth * this.transform.localScale.x;
			this.transform.localPosition = localPosition;
		}
	}
}
