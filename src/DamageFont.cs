/*
 * Holds the label for a floating damage number or buff text.
 */
using UnityEngine;

public class DamageFont : MonoBehaviour
{
	public UILabel _damageLabel = null;

	void Awake() 
	{

	}

	void Start() 
	{

	}
	
	void Update() 
	{

	}

	public void SetDamage(int damage)
	{
		_damageLabel.text = damage.ToString();
	}

	public void SetBuffText(string text)
	{
		// Empty text is logged, but it is still assigned.
		if (string.IsNullOrEmpty(text))
		{
			Debug.Log("buff text is error");
		}
		_damageLabel.text = text;
	}
}
