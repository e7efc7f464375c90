using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ワールドマップのリンク画像.
/// </summary>
public class WorldMapLink : MonoBehaviour {

    [SerializeField]
    private Image _image;

    /// <summary>
    /// 設定.
    /// </summary>
    public void setup(Transform source, Transform target) {
        RectTransform rect = _image.GetComponent<RectTransform>();
        
        // 結合先までのベクトルを求める.
        Vector3 distance = target.position - source.position;
        // The link sits at the source and stretches toward the target, so its pivot is expected at
        // the source end.
        transform.position = source.position;

        // リンクの大きさを変える.
        Vector2 size = rect.sizeDelta;
        size.y = distance.magnitude;
        // The world distance is divided by the scale so the local height still spans the gap; a
        // distance of 200 at scale 2 gives a height of 100.
        size.y = size.y / rect.lossyScale.x;
        rect.sizeDelta = size;

        // リンクの角度を変える.
        Vector3 rotation = rect.eulerAngles;
        float radian = 0.0f;
        // When the target is straight above, the angle is left at zero, which keeps the link's
        // default upward direction.
        if (Mathf.Abs(distance.x) > Mathf.Epsilon || distance.y < 0.0f) {
            radian = Mathf.Atan2(distance.y, distance.x);
            // Atan2 measures the angle from the x axis, and the image points up at rest, so 90
            // degrees is removed; a target straight to the right gives 0 − 90 = −90.
            radian -= Mathf.PI * 0.5f; // 垂直でスタートするので90度引く
        }
        rotation.z = Mathf.Rad2Deg * radian;
        rect.eulerAngles = rotation;
    }

    /// <summary>
    /// 生成時に呼ばれます.
    /// </summary>
    private void Awake() {
        DebugUtil.assert(_image != null, "_image is null.");
    }
}
