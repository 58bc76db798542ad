/*
 * Starts a coroutine by name in Start that deactivates the GameObject after LengthFrame/30
 * seconds, e.g. 90 frames gives 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class DisableTimer : MonoBehaviour
{
	/// <summary>
	/// 設定特效的長度(須為30的倍數)，並使用該特效會佔用的每秒幀數(fps)計算整個物件可以存活幾秒鐘。
	/// </summary>
	public float LengthFrame;
	
	void Start ()
	{
		StartCoroutine("StartDisable");
	}

	// 靜止關閉。
	IEnumerator StartDisable ()
	{
		yield return new WaitForSeconds (LengthFrame / 30f);
		gameObject.SetActive (false);
	}
}
