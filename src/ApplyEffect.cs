/*
 * Drives one effect popup. Show writes a localized effect name, while ShowUpArrow and
 * SetUpDownString each switch their own sprite between hidden, up and down. DestroyEffect removes
 * the whole GameObject once the caller is done with it.
 */
using UnityEngine;

public class ApplyEffect : MonoBehaviour
{
	// Effect name
	public UILabel _effectNameLabel;
	public UISprite _upDownStringSprite;
	public UISprite _upDownArrowSprite;
	
	public void Show(string effectName)
	{
		// The label is optional, so when it is unassigned the name is simply not shown and no
		// error is raised.
		if (this._effectNameLabel != null)
		{
			this._effectNameLabel.text = InGameMessageTable.GetPropertyFromLanguage(effectName);
		}
	}
	
	public void ShowUpArrow(ApplyEffectUpDownState state)
	{
		// A value outside the three enum members matches no case, so the sprite keeps its current
		// name and visibility.
		switch (state)
		{
			case ApplyEffectUpDownState.kHide:
				this._upDownArrowSprite.gameObject.SetActive(false);
				break;
			case ApplyEffectUpDownState.kUp:
				this._upDownArrowSprite.spriteName = "ApplyEffectArrowUp";
				this._upDownArrowSprite.gameObject.SetActive(true);
				break;
			case ApplyEffectUpDownState.kDown:
				this._upDownArrowSprite.spriteName = "ApplyEffectArrowDown";
				this._upDownArrowSprite.gameObject.SetActive(true);
				break;
		}		
	}
	
	public void SetUpDownString(ApplyEffectUpDownState state)
	{
		switch (state)
		{
			case ApplyEffectUpDownState.kHide:
				this._upDownStringSprite.gameObject.SetActive(false);
				break;
			case ApplyEffectUpDownState.kUp:
				this._upDownStringSprite.spriteName = "ApplyEffectStringUp";
				this._upDownStringSprite.gameObject.SetActive(true);
				break;
			case ApplyEffectUpDownState.kDown:
				this._upDownStringSprite.spriteName = "ApplyEffectStringDown";
				this._upDownStringSprite.gameObject.SetActive(true);
				break;
		}		
	}
	
	public void DestroyEffect()
	{
		Destroy (this.gameObject);
	}
	
	public enum ApplyEffectUpDownState
	{
		/// <summary>
		/// kHide is zero, so a default-initialized state hides the sprite.
		/// </summary>
		kHide = 0,
		kUp,
		kDown,
	}
}
