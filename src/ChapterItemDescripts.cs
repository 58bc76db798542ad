using UnityEngine;


/// <summary>
/// This file is make a tooltip to descrpt the item or hero.
/// </summary>
public class ChapterItemDescripts : MonoBehaviour {
	private string itemDescripts;
	private string itemName;
	
	//get messages from  ChapterIcon
	public void SetMessages(string _itemName,string _itemDescripts){
		itemName = _itemName;
		itemDescripts = _itemDescripts;
	}
	
	//show message by the CommonUI tooltip.
	public void OnClick(){
		// The tooltip is placed 0.45 world units above this icon, converted to screen space with
		// the named UI camera.
		Camera uiCamera = GameObject.Find("UI Camera1").GetComponent<Camera>();
		Vector3 messagePoi = uiCamera.WorldToScreenPoint(  this.transform.position+ new Vector3(0,0.45f,0));
		CommonUI.Instance.ToolTip(itemName,itemDescripts,"UI Camera1",messagePoi);
	}
	
}
