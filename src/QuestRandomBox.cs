/*
 * One card in a random-box pick: it shows a face-down box, reports a click with its _boxIndex, and
 * then reveals a hero, gold or item. ShowRandomBox and SecondShow hide the details and fade the
 * card in. OnRandomBoxClick tells AdvQuestClear which box was chosen. ShowRandomBoxItem fills the
 * name, icon, count and grade stars, spins the card in and disables its button.
 * SetVisibleSelectEffect raises and enlarges the chosen card.
 */
using System;
using System.Linq;
using UnityEngine;

public class QuestRandomBox : MonoBehaviour {
    public UISprite _iconSprite;
    public UILabel _itemCountLabel;

    public UILabel _itemNameLabel;

    /// <summary>
    /// Index passed to AdvQuestClear.SelectBox to identify which box was clicked.
    /// </summary>
    public int _boxIndex;

    public UISprite[] _stars;

    public UISprite _itemBG;

    public UISprite _innerHeroImage;


    public GameObject _selectEffect;


    /// <summary>
    /// itemType "hero" reads the hero table and any other value reads the item table; when itemID
    /// is 0 or less, the contents are left as they were, but the spin and button disabling still
    /// happen.
    /// </summary>
    public void ShowRandomBoxItem(int itemID, int itemCount, string itemType) {
        _itemNameLabel.gameObject.SetActive(true);
        _itemBG.gameObject.SetActive(true);
        _iconSprite.gameObject.SetActive(true);
        // The count stays hidden for heroes; the item branches turn it back on.
        _itemCountLabel.gameObject.SetActive(false);
        _innerHeroImage.atlas = LinkObjects.Instance.HeroAtlas;
        if (itemID > 0) {
            if (itemType.Equals("hero")) {
                HeroTableData heroDbInfo = HeroTable.GetProperty(itemID);
                _iconSprite.atlas = LinkObjects.Instance.HeroAtlas;
                _iconSprite.spriteName = heroDbInfo.IconID;
                _itemNameLabel.text = heroDbInfo.Name;
                // Centres the shown stars on zero: with Grade 3 and star width 20, initPos is 20,
                // so the stars sit at x = -20, 0 and 20.
                float initPos = (heroDbInfo.Grade - 1) * _stars[0].width / 2f;
            
                for(int i=0; i<_stars.Length; i++ ) {
                    if(i < heroDbInfo.Grade) {
                        _stars[i].gameObject.SetActive(true);
                        _stars[i].gameObject.transform.localPosition = new Vector3(-initPos + (i*_stars[0].width), _stars[i].gameObject.transform.localPosition.y, _stars[i].gameObject.transform.localPosition.z);
                    }else {
                        _stars[i].gameObject.SetActive(false);
                    }
                }
            } else {
                ItemTableData itemDbInfo = ItemTable.GetProperty(itemID);
                _iconSprite.atlas = LinkObjects.Instance.ItemAtlas;
                // Gold shows no stars, uses the fixed "coin" sprite and a localized name, and
                // formats the amount with group separators, so 12500 becomes "12,500" under comma
                // grouping.
                if(itemDbInfo.ItemType == ItemTypeEnum.kGold) {
                    for(int i=0; i<_stars.Length; i++ ) {
                        _stars[i].gameObject.SetActive(false);
                    }
                    _iconSprite.spriteName = "coin";
                    _itemCountLabel.gameObject.SetActive(true);
                    _itemCountLabel.text = itemCount.ToString("#,##0");

                    _itemNameLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AdvQuestClear_RandomBox_Gold"));
                } else {
                    _itemCountLabel.gameObject.SetActive(false);
                    _iconSprite.atlas = itemDbInfo.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _iconSprite.spriteName = itemDbInfo.IconID;
                    _itemCountLabel.gameObject.SetActive(true);
                    _itemCountLabel.text = itemCount.ToString("#,##0");
                    _itemNameLabel.text = itemDbInfo.Name;
                    float initPos = (itemDbInfo.Grade - 1) * _stars[0].width / 2f;
                    for(int i=0; i<_stars.Length; i++ ) {
                        if(i < itemDbInfo.Grade) {
                            _stars[i].gameObject.SetActive(true);
                            _stars[i].gameObject.transform.localPosition = new Vector3(-initPos + (i*_stars[0].width), _stars[i].gameObject.transform.localPosition.y, _stars[i].gameObject.transform.localPosition.z);
                        }else {
                            _stars[i].gameObject.SetActive(false);
                        }
                    }
                }
                // For a fragment, OptionPoint[0] is read as a hero id and that hero's icon is
                // drawn inside; other items, gold included, get the "A_background" sprite.
                if(itemDbInfo.ItemType == ItemTypeEnum.kFragment
                    || itemDbInfo.ItemType == ItemTypeEnum.kHeroFragment) {
                    HeroTableData heroDbInfo = HeroTable.GetProperty(itemDbInfo.OptionPoint[0]);
                    _innerHeroImage.spriteName = heroDbInfo.IconID;
                    _itemCountLabel.gameObject.SetActive(true);
                    _itemCountLabel.text = itemCount.ToString("#,##0");
                } else {
                    _innerHeroImage.spriteName = "A_background";
                }
                
            }
        }
        // Starts from a turned rotation and tweens to the target over 0.5 seconds, which makes the
        // reveal look like a flip.
        gameObject.transform.localRotation = new Quaternion(0, 90, 0, 0);
        TweenRotation.Begin(gameObject, 0.5f, new Quaternion(0, 0, 0, 0));
        gameObject.SetActive(true);
        UIButton button = this.gameObject.GetComponent<UIButton>();
        // A revealed card can no longer be clicked; ButtonEnable turns the button back on.
        button.isEnabled = false;
    }

    /// <summary>
    /// The effect object and the raised, enlarged pose are switched together;
    /// SetVisibleSelectWithoutEffect changes only the pose.
    /// </summary>
    public void SetVisibleSelectEffect(bool visible) {
        _selectEffect.gameObject.SetActive(visible);
        SetVisibleSelectWithoutEffect(visible);
    }

    public void SetVisibleSelectWithoutEffect(bool visible) {
        if(visible) {
            // Selected cards are scaled to 1.2 and lifted to y = 50; x is kept and z is reset to
            // 0.
            this.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, 50, 0f);
        } else {
            this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, 0, 0f);
        }

    }

    public void ShowRandomBox() {
        _itemBG.gameObject.SetActive(false);
        _iconSprite.gameObject.SetActive(false);
        _itemNameLabel.gameObject.SetActive(false);
        _itemCountLabel.gameObject.SetActive(false);
        for(int i=0; i<_stars.Length; i++ ) {
           _stars[i].gameObject.SetActive(false); 
        }
        this.gameObject.SetActive(true);
        // Fades the face-down box in from fully transparent over 0.3 seconds.
        TweenAlpha tweener = UITweener.Begin<TweenAlpha>(this.gameObject, 0.3f);
        tweener.from = 0;
        tweener.to = 1;
    }

    public void ButtonEnable(bool enable) {
        UIButton button = this.gameObject.GetComponent<UIButton>();
        button.isEnabled = enable;
    }
    /// <summary>
    /// Does the same steps as ShowRandomBox.
    /// </summary>
    public void SecondShow() {
        _itemBG.gameObject.SetActive(false);
        _iconSprite.gameObject.SetActive(false);
        _itemNameLabel.gameObject.SetActive(false);
        _itemCountLabel.gameObject.SetActive(false);
        for(int i=0; i<_stars.Length; i++ ) {
            _stars[i].gameObject.SetActive(false);
        }
        this.gameObject.SetActive(true);
        TweenAlpha tweener = UITweener.Begin<TweenAlpha>(this.gameObject, 0.3f);
        tweener.from = 0;
        tweener.to = 1;
    }
    public void Hide() {
        this.gameObject.SetActive(false);
    }

    public void OnRandomBoxClick() {
        AdvQuestClear.Instance.SelectBox(_boxIndex);
        // Sets AdvWipeOut's _wipeOutTime to 1 on every box click.
        AdvWipeOut.Instance._wipeOutTime = 1;
        SoundManager.Instance.PlaySound("UIFX_Shuffle_Result");
    }
}
