/*
 * Shows one reward item: Setup looks up the item by ID, picks its atlas and sprite, and labels the
 * count with a leading x, so 5 becomes x5.
 */
using UnityEngine;

public class PlundItemSlot : MonoBehaviour {

	public UILabel lbl_num;
	public UISprite icon;

	// Use this for initialization
	void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//============================================================
	public void Setup(int id, int num)
	{
		ItemTableData item;	
		item = ItemTable.GetProperty(id);
		
		icon.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		icon.spriteName = item.IconID;
	
		lbl_num.text =  "x" + num;
	}
	
	
}
