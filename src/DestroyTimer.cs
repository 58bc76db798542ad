/*
 * Destroys the GameObject LengthFrame/30 seconds after Start, or after DestroyThisWithoutShow if
 * that is called first, e.g. 60 frames gives 2 seconds.
 */
using UnityEngine;


/// <summary>
/// 由程式產生的特效GameObject，自己會倒數，倒數完後[自行銷毀]。
/// </summary>
[AddComponentMenu("Scripts/Effect/DestroyTimer")]
public class DestroyTimer : MonoBehaviour {
  
  /// <summary>
  /// 設定特效的長度(須為30的倍數)，並使用該特效會佔用的每秒幀數(fps)計算整個物件可以存活幾秒鐘。
  /// </summary>
	public float LengthFrame;
  private bool b_HadDestroy;
	
	void Start() {
    if (!this.b_HadDestroy) {
      // 設定過生存時間(FPS)後，就將物件調去Destroy。
      Destroy(gameObject, LengthFrame / 30f);
    }
	}

	public void DestroyThisWithoutShow ()
	{
    // Setting the flag first stops Start from scheduling a second destroy when this runs before
    // Start.
    this.b_HadDestroy = true;
    Destroy(gameObject, LengthFrame / 30f);
	}
}
