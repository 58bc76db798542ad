/*
 * Puts a hero icon onto a UITexture. The UISprite's name is set, its mainTexture is copied to the
 * UITexture, and the sprite object is then hidden.
 */
using UnityEngine;

public class HeroMaskTexture : MonoBehaviour {


    public UISprite _heroIconSprite;
    public UITexture _uiTexture;

    // Use this for initialization
    void Start ()
    {

	}

    /// <summary>
    /// Can be run from the inspector's context menu to apply a fixed icon name.
    /// </summary>
    [ContextMenu("Execute")]
    void Execute ()
    {
        SetHeroIcon("I_H01_02");
    }
	
	void SetHeroIcon (string iconName)
    {
        _heroIconSprite.spriteName = iconName;
        _uiTexture.mainTexture = _heroIconSprite.mainTexture;
        _heroIconSprite.gameObject.SetActive(false);
    }

    void MakePixelPerfect ()
    {
        // Returns early when the sprite name has no atlas entry.
        UISpriteData atlasSprite = _heroIconSprite.GetAtlasSprite();
        if (atlasSprite == null)
            return;

        _uiTexture.mainTexture.width = 94;
        _uiTexture.mainTexture.height = 94;
        
    }
}
