/*
 * EndEffect switches the countdown GameObject off and on again.
 */
using UnityEngine;

public class PvpArenaCountDownAni : MonoBehaviour 
{
	public UILabel _label_Last_Time;

	public void EndEffect()
	{
		this.gameObject.SetActive( false );
		this.gameObject.SetActive( true );
	}
}
