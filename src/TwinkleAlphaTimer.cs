/*
 * Counts LengthTime down each frame and destroys the GameObject when it reaches zero. Once
 * LengthTime is below StartTime, the alpha of a shared _Color switches between 0 and 1. Start
 * collects every child renderer material that has a _Color and removes the component if it finds
 * none. Update then writes that color to all collected materials each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 定期閃爍的效果，時間到後自行銷毀
/// </summary>
[AddComponentMenu("Scripts/Effect/TwinkleAlphaTimer")]
public class TwinkleAlphaTimer : MonoBehaviour {

  /// <summary>
  /// 持續時間(定期的開始閃爍)
  /// </summary>
	public float LengthTime = 10f;

  /// <summary>
  /// 開始定期閃爍
  /// </summary>
	public float StartTime = 7f;

  /// <summary>
  /// 閃爍頻率
  /// </summary>
	public float Frequency = 20f;


	// 可調整色彩的材質。
  private List<Material> _materials;
  // 材料的色彩(閃爍的時候會調整Alpha)
  private Color _color;

  // 閃爍的間隔
  private float _twinkleDelay;

  /// <summary>
  /// 啟用時處理材料區。
  /// 另外會將色彩讀取過來。
  /// </summary>
  void Start() {
    Renderer[] renderers = GetComponentsInChildren<Renderer>();
    _materials = new List<Material>();
    for (int i = 0; i < renderers.Length; i++) {
      if (renderers[i].material.HasProperty("_Color")) {
        _materials.Add(renderers[i].material);
      }
    }

    if (_materials.Count == 0) {
      Debug.LogWarning("can't find color adjustable material at " + name);
      // Removes only this component; the GameObject stays.
      Destroy(this);
      return;
    }

    // The first material's color is used as the shared color for all materials.
    this._color = this._materials[0].GetColor("_Color");
  }

  /// <summary>
  /// 每個frame更新閃爍效果
  /// </summary>
  void Update() {
    if (this.LengthTime < this.StartTime) {
      // A negative delay counts up through the hidden phase. At zero, alpha becomes 1 for
      // LengthTime/Frequency seconds, e.g. 5/20 = 0.25 s, so the flashes speed up as time runs
      // out.
      if (this._twinkleDelay < 0f) {
        this._twinkleDelay += Time.deltaTime;
        if (this._twinkleDelay >= 0) {
          this._twinkleDelay = this.LengthTime / this.Frequency;
          this._color.a = 1f;
        }
      } else {
        // _twinkleDelay starts at 0, so the first twinkle frame enters the hidden phase at once.
        this._twinkleDelay -= Time.deltaTime;
        if (this._twinkleDelay <= 0f) {
          // The hidden phase lasts 0.3 of the visible span, capped at 0.1 s: 5/20*0.3 gives 0.075
          // s, while 6.9/20*0.3 ≈ 0.104 is cut to 0.1.
          this._twinkleDelay = -this.LengthTime / this.Frequency * .3f;
          if (this._twinkleDelay < -.1f) {
            this._twinkleDelay = -.1f;
          }

          this._color.a = 0f;
        }
      }
    }

    foreach (Material material in this._materials) {
      // 因為有定期閃爍，所以必須持續更新。
      material.SetColor("_Color", this._color);
    }

    LengthTime -= Time.deltaTime;
    if (this.LengthTime <= 0) {
      Destroy(gameObject);
    }
  }
}
