using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One grade row in the reward view: a single first-place item plus a list of normal rewards.
/// </summary>
public class PlundRewardSlot : MonoBehaviour {

	public UILabel lbl_plundName;
	public UILabel lbl_reward;
	//보상 아이템들이 UITable에 들어있어서 슬롯 컴포넌트에 추가함.
	public UITable rewardRoot;
	public GameObject rewardItemPrefeb;

	public PlundItemSlot FirstRewardItem;

	public List<PlundItemSlot> itemList = new List<PlundItemSlot>();

	//해당 슬롯이 얻게될 아이템 가종류 정보를 저장할 리스트
	public List<int>  itemDataList  = new List<int>();
	//해당 슬롯이 얻게될 아이템 갯수(nums) 정보를 저장할 리스트
	public List<int>  itemCountList = new List<int>();
	
	// Use this for initialization
	void Start () {
		lbl_reward.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_RewardExplain");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//=========================================================
	//외부에서 실행
	//UpdataUI 에서 셋팅
	public void  Setup(string name, PvPRankRewardTableData rewardData, PvPRankRewardTableData FirstRewardData)
	{		
		lbl_plundName.text = name;

		SetupFirst(FirstRewardData);
		SetupNormalItem(rewardData);
	}

	/// <summary>
	/// 슬롯 하나의 보상받게될  아이템 종류와 갯수를 설정한다.
	/// 처음 보상과 보상 리스트를 분리
	/// </summary>
	/// <param name="rewardData">Reward data.</param>
	public void  SetupNormalItem(PvPRankRewardTableData rewardData)
	{
		//넘어온 데이터 처리
		itemDataList.Clear();
		itemCountList.Clear();

		// Each reward item is a gift bag whose OptionPoint[0] is read as a GiftBagRewardTable id.
		// Counts multiply: a bag count of 3 with RewardNums 2 lists 6.
		for (int i = 0; i < rewardData.RewardItems.Length; i++)
		{
			if(rewardData.RewardItems[i] != 0)
			{
				ItemTableData itemData = ItemTable.GetProperty( rewardData.RewardItems[i] );
				GiftBagRewardTableData itemBagData = Table<GiftBagRewardTableData>.GetProperty(itemData.OptionPoint[0]);
				

				for(int j = 0; j < itemBagData.Items.Length; j++)
				{
					//테이블에 item이 0으로 적혀 있다면 추가하지 않음

					if(itemBagData.Items[j] != 0)
					{
						// The same item coming from two bags is listed twice, not merged.
						itemDataList.Add( itemBagData.Items[j] );
						itemCountList.Add( itemBagData.ItemCounts[j] * rewardData.RewardNums[i] );
					}
				}
			}
		}

		// With no items, the existing slots keep their previous content and visibility.
		if(itemDataList.Count > 0)
		{
			//오브젝트 생성
			CreateSlotObject(itemDataList.Count);
			//데이터 셋팅
			SetupSlotObject();
		}

	}

	public void SetupFirst(PvPRankRewardTableData rewardData)
	{
		//첫 보상 따로 처리
		if(rewardData != null)
		{
			// Only the first item and count of the first-place row are shown.
			FirstRewardItem.Setup( rewardData.RewardItem1, rewardData.RewardNum1 );
		}
		else
		{
			FirstRewardItem.gameObject.SetActive(false);
		}
	}


	void  CreateSlotObject(int slotDataCnt)
	{
		// The pool only grows. Existing slots are reused and extras are hidden in SetupSlotObject.
		if(0 < slotDataCnt )
		{
			//생성된 슬롯 오브젝트 갯수
			int createCnt = itemList.Count;
			
			//갯수값 검산
			if(createCnt < slotDataCnt)
			{
				//오브젝트 추가 생성해줘야함
				for(int i = 0; i < (slotDataCnt - createCnt); i++)
				{
					PlundItemSlot newObj = NGUITools.AddChild(rewardRoot.gameObject, rewardItemPrefeb).GetComponent<PlundItemSlot>();
					newObj.gameObject.name = "PlundItemSlot" + i;
					itemList.Add(newObj);
				}
			}
		}
	}

	void  SetupSlotObject()
	{
		if(null != itemDataList && null != itemList)
		{
			//데이터 갯수
			int DataCnt = itemDataList.Count;
			
			//생성된 슬롯 오브젝트 갯수
			int createCnt = itemList.Count;
			
			if( 0 < DataCnt && ( 0 < createCnt && DataCnt <= createCnt ) )
			{
				//조정
				for(int i=0; i < createCnt; ++i)
				{
					//이 3줄을 리포지션 전에 넣어서
					//드래그 스크롤뷰가 적용이 되지 않아도 됨
					if(createCnt <= 5)
					{
						itemList[i].GetComponent<BoxCollider>().enabled = false;
					}
					else
					{
						itemList[i].GetComponent<BoxCollider>().enabled = true;
					}

					if(i < DataCnt)
					{
						itemList[i].gameObject.SetActive(true);
						//Setup
						itemList[i].Setup( itemDataList[i], itemCountList[i] );
					}
					else
					{
						itemList[i].gameObject.SetActive(false);
					}
				}
			}			
		}
		
		SlotReposition();
	}

	public void  SlotReposition()
	{
		rewardRoot.repositionNow = true;
	}


}
