/*
 * Parallax layer: each LateUpdate sets x to the start x plus camera x times (1 - ratio). With
 * ratio 0.5 and camera x 10 the layer shifts 5, ratio 1 stays put and ratio 0 follows the camera.
 */
using UnityEngine;

public class BackgroundLayer : MonoBehaviour {
	[SerializeField]
	private float _ratio = 1.0f;

	public float ratio { get{ return this._ratio; } }

	private Vector3 _defaultPosition;

	private void Start() {
		this._defaultPosition = this.transform.position;
	}

	private void LateUpdate() {
		AbstractScene scene = SingletonGameObject<GameSceneManager>.instance.currentScene;
		Camera camera = scene.mainCamera;

		Vector3 cameraPosition = camera.transform.position;
		Vector3 position = this.transform.position;
		position.x = this._defaultPosition.x + cameraPosition.x * ( 1.0f - this._ratio );
		this.transform.position = position;
	}
}
