using UnityEngine;

/// <summary>
/// ダイアログの背面に敷く背景. 背後のUIへの入力を遮る.
/// </summary>
public class DialogBackground : MonoBehaviour {
}
