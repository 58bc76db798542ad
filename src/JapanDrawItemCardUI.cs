/*
 * A single card that shows one drawn item. Awake keeps only the first copy as the static Instance
 * and hides it. Setup fills the icon, frame, stars and count from the item data, and Show then
 * turns the card on and plays the spin animation on either the background or the item image,
 * depending on JapanDrawUI's current grade.
 */
using UnityEngine;

public class JapanDrawItemCardUI : MonoBehaviour {

    public static JapanDrawItemCardUI Instance;

    public UISprite _itemImage;
    public UISprite _itemImageEdge;
    public UISprite _itemImage_Hero;
    public UISprite _bgImage;
    public UITable StarTable;
    public GameObject[] stars;  

    public UILabel _lbl_Item_Name;
    public GameObject FirePosition;

    public UILabel lbl_Num;

	// Use this for initialization
	void Awake () {
        // A later copy destroys its own GameObject and returns before it can replace Instance.
        if (Instance)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        Instance = this;

        Hide();
	}
	
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        // Grade 4 and above hides the item image and spins the background; lower grades spin the
        // item image.
        if (JapanDrawUI.Instance.CurGrade >= 4)
        {
            _itemImage.gameObject.SetActive(false);
            _bgImage.gameObject.SetActive(true);
            _bgImage.gameObject.GetComponent<Animation>().Play("card_spin");
        }
        else
        {
            _itemImage.gameObject.SetActive(true);
            _bgImage.gameObject.SetActive(false);
            _itemImage.gameObject.GetComponent<Animation>().Play("card_spin");
        }
        
    }

    public void Setup(bool atlasType,string dataCode, string name, int grade, int num)
    {
        ItemTableData data = ItemTable.GetPropertyFromName(name);

        // For fragments, the hero's icon and grade frame are taken from the hero that the first
        // OptionPoint value names. Other items clear the hero sprite and use the item's own frame.
        if (data.ItemType == ItemTypeEnum.kFragment || data.ItemType == ItemTypeEnum.kHeroFragment)
        {
            HeroTableData hero = HeroTable.GetProperty(data.OptionPoint[0]);
            _itemImage_Hero.spriteName = hero.IconID;
            _itemImageEdge.spriteName = hero.GetGradeSpriteName();
        }
        else 
        {
            _itemImage_Hero.spriteName = string.Empty;
            _itemImageEdge.spriteName = data.GetGradeSpriteName(false);
        }

        _itemImage.atlas = atlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas; 
        _itemImage.spriteName = dataCode;

        // Turns on the first `grade` stars. For example, grade 2 with five stars shows stars 0 and
        // 1 and hides the rest.
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < grade)
                stars[i].SetActive(true);
            else
                stars[i].SetActive(false);
        }
        // The count is shown only for grade 0; cards with a grade show stars instead.
        if (grade == 0)
        {
            lbl_Num.text = "x" + num;
        }
        else
        {
            lbl_Num.text = string.Empty;
        }
        // Marks the star table so it lays out the visible stars again.
        StarTable.repositionNow = true;
    }
}
