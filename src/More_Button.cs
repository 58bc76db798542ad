/*
 * Switches the lobby menu between collapsed and expanded. The plus and minus buttons swap
 * visibility, and one of two animation clips plays to match the new state. Start puts the menu in
 * the collapsed state. Showicon and hideicon switch all seven buttons on or off together.
 */
using UnityEngine;

public class More_Button : MonoBehaviour {
	public GameObject Button_plus;
	public GameObject Button_Minus;

	public Animation AnimationForLobby;

	public GameObject button1;
	public GameObject button2;
	public GameObject button3;
	public GameObject button4;
	public GameObject button5;
	public GameObject button6;
	public GameObject button7;
	// Use this for initialization
	void Start () {
		// Starts collapsed: only plus is visible, and the collapsed clip plays.
		Button_plus.SetActive(true);
		Button_Minus.SetActive(false);
		AnimationForLobby.Play("Old_Townlobby");

	
	}

	public void Showicon()
	{
		button1.SetActive(true);
		button2.SetActive(true);
		button3.SetActive(true);
		button4.SetActive(true);
		button5.SetActive(true);
		button6.SetActive(true);
		button7.SetActive(true);
	}

	public void hideicon()
	{
		button1.SetActive(false);
		button2.SetActive(false);
		button3.SetActive(false);
		button4.SetActive(false);
		button5.SetActive(false);
		button6.SetActive(false);
		button7.SetActive(false);
	}

	public void OnButtonPlusClick()
	{
		// Expanding swaps to the minus button and plays the expanded lobby clip; OnButtonMinus
		// reverses both.
		Button_Minus.SetActive(true);
		Button_plus.SetActive(false);
		AnimationForLobby.Play("New_TownLobby");

	}

	public void OnButtonMinus()
	{
		Button_Minus.SetActive(false);
		Button_plus.SetActive(true);
		AnimationForLobby.Play("Old_Townlobby");
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
