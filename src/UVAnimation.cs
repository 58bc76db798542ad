using UnityEngine;


/// <summary>
/// 用特定拆解過的材質動畫來達到圖片一系列動播放方式
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Scripts/Effect/UVAnimation")]
public class UVAnimation : MonoBehaviour {

  /// <summary>
  /// 一格材料索要使用的面積
  /// </summary>
  public Vector2 Size = new Vector2(1, 1);

  /// <summary>
  /// 設定動畫會使用的fps數目
  /// </summary>
  public int FramePerSec = 10;

  /// <summary>
  /// GameObject貼材質
  /// </summary>
  private Material _material;

  /// <summary>
  /// 總共的幀數
  /// </summary>
  public int TotalFrame = 16;

  /// <summary>
  /// 該使用隨機的幀數
  /// </summary>
  public bool UseRandomFrame = false;

  /// <summary>
  /// 一格的寬度比例所得的水平格數（1 除以該比例）。
  /// </summary>
  private int _horizBound;

  /// <summary>
  /// 目前的幀數
  /// </summary>
	int _curFrame;

  /// <summary>
  /// 每一幀的間隔時間(1 / FramePerSec)
  /// </summary>
	float _frameInterval;

  /// <summary>
  /// 設定一個將累加的時間，並依這個時間設定是否要更換下一張幀。
  /// </summary>
	float _frameIncreaser;
  
	/// <summary>
	/// 取得assets中的material。
	/// </summary>
  public void Awake() {
    // In play mode each object gets its own material copy so offsets don't spread. In edit mode
    // the shared material is used so no instance is created.
    if (Application.isPlaying) {
      this._material = renderer.material;

    } else {
      this._material = renderer.sharedMaterial;
    }
  }

  void Start() {
    Ready();
  }

  /// <summary>
  /// 準備動作。
  /// 計算取得的FramePerSec之下，一秒鐘是分割成幾段並設定。
  /// 跟隨機。
  /// </summary>
  public void Ready() {
    // FramePerSec 10 gives 0.1 s per frame. If it is zero, the interval becomes infinity and
    // frames never advance.
    _frameInterval = 1f / FramePerSec;
    // The start frame is random even when UseRandomFrame is false. The int Range excludes
    // TotalFrame.
    _curFrame = UnityEngine.Random.Range(0, TotalFrame);
    // Columns per row from Size.x: Size.x 0.25 gives 4.
    this._horizBound = Mathf.RoundToInt(1f / this.Size.x);
    SetFrame(this._curFrame);
  }

  /// <summary>
  /// 每物理幀開始前更新FPS的值並設定是否要讀取下一格。
  /// </summary>
  void FixedUpdate() {
    this._frameIncreaser += Time.fixedDeltaTime;
    // At most one frame step per FixedUpdate, with leftover time carried over.
    if (this._frameIncreaser > this._frameInterval) {
      this._frameIncreaser -= this._frameInterval;
      
      // 使否使用隨機的幀數
      if (UseRandomFrame) {
        _curFrame = Random.Range(0, TotalFrame);
      } else {
        // 把 _curFrame 一幀幀的加上去，並照TotalFrame(材料總幀數)來做寫圈。
        _curFrame = (_curFrame + 1) % TotalFrame;
      }

      SetFrame(this._curFrame);
    }
  }

  /// <summary>
  /// 依幀數設定材質的偏移。
  /// </summary>
  /// <param name="frame">幀數</param>
  void SetFrame(int frame) {
    // Frame 5 with bound 4 and Size 0.25 gives column 1 and row 1, an offset of (0.25, 0.25).
    this._material.mainTextureOffset = new Vector2(
      frame % this._horizBound * this.Size.x,
      frame / this._horizBound * this.Size.y
    );
  }
}
