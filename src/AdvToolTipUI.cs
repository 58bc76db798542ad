/*
 * Stores the first instance statically, starts hidden, and switches its game object on in Show and
 * off in Hide.
 */
using UnityEngine;

public class AdvToolTipUI : MonoBehaviour
{
	public static AdvToolTipUI Instance;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		Hide();
	}
	
	public void Show()
	{
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
