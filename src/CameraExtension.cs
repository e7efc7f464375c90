/*
 * Half the orthographic view width in world units: the half-height times the aspect.
 */
using UnityEngine;

public static class CameraExtension
{
	public static float calcOrthographicWidthHalf(this Camera camera) { return camera.orthographicSize * camera.aspect; }
}
