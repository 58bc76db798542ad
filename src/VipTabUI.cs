/*
 * A single VIP grade tab: Setup hides it or fills its name, arrow and selection mark, and clicking
 * an unselected tab makes VipUI switch to its grade and rebuild the tabs.
 */
using UnityEngine;

public class VipTabUI : MonoBehaviour {
	public UILabel lbl_name;
	public GameObject arrow;
	public GameObject selectObj;
	private int _vipGrade;
	public int vipGrade{ get{return _vipGrade;} set{_vipGrade = value;}}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void Setup(int id, bool hasNext,bool isActive, bool isSelect)
	{
		if (!isActive) 
		{
			gameObject.SetActive(false);
			return;
		}
		vipGrade = id;
		lbl_name.text = VipTable.GetPropertyFromGrade (vipGrade).name;
		arrow.SetActive (hasNext);
		selectObj.SetActive (isSelect);
		gameObject.SetActive(true);
	}

	public void OnclickToggle()
	{
		if (selectObj.activeInHierarchy)
		{
			return;
		}
		VipUI.Instance.SetTabGrade (vipGrade);
		VipUI.Instance.SetTabs ();
	}
}
