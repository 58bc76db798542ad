using UnityEngine;

/// <summary>
/// 面向攝影機的貼圖特效
/// </summary>
[AddComponentMenu("Scripts/Effect/FacingCamera")]
public class FacingCamera : MonoBehaviour {

  /// <summary>
  /// 每個frame會抓mainCamera的位置，並對著它。
  /// </summary>
  void Update() {
    // Turns the forward axis toward the camera tagged MainCamera every frame.
    this.transform.LookAt(Camera.main.transform);
  }
}
