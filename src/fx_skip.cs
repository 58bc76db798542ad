/*
 * Event methods that step the draw animation along, each calling the next stage on JapanDrawUI or
 * JapanDrawItemCardUI. Every public step except EndOfFrame returns without effect while
 * JapanDrawUI.Instance.isFirstSkip is true, so the chain stops there. Some steps hide their own
 * object or renderer before handing on. Two of them advance CurDrawIdx, so later stages work on
 * the following draw.
 */
using UnityEngine;

public class fx_skip : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void EndOfFrame()
	{
		// Destroys the parent, taking this object and its siblings with it.
		Destroy(this.gameObject.transform.parent.gameObject);
	}
	public void SkipFromBaseAni()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.AddBaseEffects();
		}
	}
	public void SkipFromItemLightAni()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			// Does nothing while a model object is shown.
			if(JapanDrawUI.Instance._modelObject!=null)
				return;
			JapanDrawUI.Instance.AddItemShowEffects();
		}
	}

	public void SkipFromHeroLightAni()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			// Does nothing while the item card panel is active.
			if(JapanDrawItemCardUI.Instance != null && JapanDrawItemCardUI.Instance.gameObject.activeSelf)
				return;
			JapanDrawUI.Instance.AddItemShowEffects();
		}
	}

	public void SkipFromItemAppear()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;

			JapanDrawStars.Instance.HideName();
			// Advances to the next draw before the shine-out effect starts.
			JapanDrawUI.Instance.CurDrawIdx++;

			JapanDrawUI.Instance.AddShineOutEffect();
		}
	}
	
	public void SkipToShowStar()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.ShowStar();
		}
	}
	public void SkipFromStar()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.ShowNameLabel();
		}
	}
	public void SkipFromShineOut()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.AddShineInEffect();
		}
	}
	public void OpenDoor()
	{
		NativeDebug.LogError("openDoor");
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.OpenGate();
		}
	}

	public void OpenDooring()
	{
		NativeDebug.LogError("OpenDooring");
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.AddGateGlowEffect();
		}
	}
	public void DoorLight()
	{
		NativeDebug.LogError("DoorLight");
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			// Hides this object before the gate light effect starts.
			gameObject.SetActive(false);
			JapanDrawUI.Instance.AddGateLightEffect();
		}
	}
	public void AfterOpenDoor()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.AddShineInEffect();
		}
	}
	
	public void SkipFromLight2()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;

			JapanDrawUI.Instance.GotoShowDraw();
		}
	}
	public void enterFire()
	{
		if(JapanDrawItemCardUI.Instance != null)
		{
			// checkIsClickSkipBtn reads JapanDrawUI.Instance, so that instance must exist even
			// though only JapanDrawItemCardUI.Instance is tested here.
			if(checkIsClickSkipBtn())
				return;
			JapanDrawItemCardUI.Instance._bgImage.gameObject.SetActive(false);
			JapanDrawItemCardUI.Instance._itemImage.gameObject.SetActive(true);
		}
	}
	public void SkipFromSpin()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.AddItemShowEffect2();
		}
	}
	public void SkipFromFire()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			// Requires a SpriteRenderer on this object; hiding it leaves the object itself active.
			this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			JapanDrawUI.Instance.ItemShowOver();
		}
	}
	public void SkipFromBlend()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			JapanDrawUI.Instance.ItemShowOver();
		}
	}

	public void EndOfItemShow()
	{
		if(JapanDrawUI.Instance != null)
		{
			if(checkIsClickSkipBtn())
				return;
			this.gameObject.SetActive(false);
			// Moves to the next draw, hides the card, then returns to GotoShowDraw for it.
			JapanDrawUI.Instance.CurDrawIdx++;
			JapanDrawItemCardUI.Instance.Hide();
			JapanDrawUI.Instance.GotoShowDraw();
		}
	}

	private bool checkIsClickSkipBtn()
	{
		if(JapanDrawUI.Instance.isFirstSkip)
		{
			return true;
		}
		return false;
	}
}
