/*
 * Drives a draw screen. Send_DrawList asks the server for the list of draw pools, and
 * Recv_DrawList picks the current pool (CurDrawInfo), orders the pools by location, binds them to
 * slot widgets and shows the buttons that fit the pool's dropType. A draw request whose reply
 * succeeds stores its rewards in boxInfo and plays a gate sequence and then one reveal per reward,
 * with CurDrawIdx, CurGrade and curBaseIdx shared between the steps; when CurDrawIdx passes the
 * end of boxInfo the result screen opens. For boxed pools the content reply fills a second slot
 * list and the remaining-count and last-reward labels, and resetting asks for the content again.
 * Effects are spawned through AddEffect, which keeps one cached instance per normal effect id.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
public class JapanDrawUI : MonoBehaviour
{
	/// <summary>
	/// Singleton reference set in Awake; a second instance destroys itself instead of replacing it.
	/// </summary>
	public static JapanDrawUI Instance;
	public S2C_DrawContent drawcontent;
	public UIViewport toggleViewport;
	/// <summary>
	/// Seeded from the list reply and advanced by one each second by TimeTick.
	/// </summary>
	public int serverTime;
	public List<DrawInfo> drawInfoList = new List<DrawInfo>();
	/// <summary>
	/// The selected pool. Its id, location, dropType and costs are used by the buttons, the frame
	/// highlight, draw, reset and content requests; Recv_DrawList treats id 0 as no pool chosen
	/// yet.
	/// </summary>
	public DrawInfo CurDrawInfo = new DrawInfo();
	/// <summary>
	/// Slot widgets matched to drawInfoList by index. The list only grows, and widgets past the
	/// pool count are hidden rather than destroyed.
	/// </summary>
	private List<JapanDrawSlot> drawObjList = new List<JapanDrawSlot>();
	public UITable _slotRoot;
	public GameObject _slotPrefab;
	public SpringPosition _springPosition;
	public UIDraggableCamera _draggableCamera;
	public LoadImage bg_Img;
	public GameObject item_box;
	public UILabel Label_info;
	public UILabel Label_Reward;
	public List<BoxInfo> boxInfoList = new List<BoxInfo>();
	private List<JapanDrawBoxSlot> boxObjList = new List<JapanDrawBoxSlot>();
	public UITable _box_slotRoot;
	public GameObject _box_slotPrefab;
	public SpringPosition _box_springPosition;
	public UIDraggableCamera _box_draggableCamera;
	public DrawBtn drawBtn_Many_One;
	public DrawBtn drawBtn_Many_Many;
	public DrawBtn drawBtn_One_One;
	public DrawBtn drawBtn_Step;
	public GameObject ResetBtn;
	public Camera drawCamera;
	public Camera GateCamera;
	public GameObject _modelObject;
	public GameObject _modelPosition;
	public GameObject _gatePosition;
	/// <summary>
	/// Rewards of the last successful draw, revealed one at a time at index CurDrawIdx.
	/// </summary>
	public BoxInfo[] boxInfo;
	/// <summary>
	/// Index of the reward being revealed; StartDrawAni sets it back to 0 once it reaches
	/// boxInfo.Length and the result screen opens.
	/// </summary>
	public int CurDrawIdx;
	public EffectID[] bgEffects;
	public EffectID[] gateEffects;
	public EffectID[] baseEffects;
	public EffectID[] heroShowEffects;
	public EffectID[] itemShowEffects;
	public EffectID[] starShowEffects;
	public List<GameObject> baseEffectsObjList = new List<GameObject>();
	/// <summary>
	/// Starts at -1 so that the first AddBaseEffects call lands on index 0.
	/// </summary>
	public int curBaseIdx;
	public EffectID[] lightEffects;
	/// <summary>
	/// Grade of the reward on show; CheckCurGrade turns it into a 0 to 2 tier used to index the
	/// three-entry effect arrays.
	/// </summary>
	public int CurGrade;
	public GameObject GateOpen;
	public Vector3 GateCamStartPos;
	/// <summary>
	/// Smallest location among the pools in the last list reply.
	/// </summary>
	public int minLocation;
	/// <summary>
	/// Cache of normal effects, kept parallel to allEffectsIdList by index; entries become null
	/// once a DestroyTimer removes the object.
	/// </summary>
	public List<GameObject> allEffectsObjList = new List<GameObject>();
	public List<EffectID> allEffectsIdList = new List<EffectID>();
	public UILabel lbl_Title;
	public UILabel lbl_Reset;
	public bool isFirstSkip;
	public GameObject _obj_HelpUi;
	public UILabel _Label_Title;
	public UILabel _Label_text1;
	public UILabel _Label_text2;
	public UILabel _Label_text3;
	public UILabel _Label_text4;
	public UILabel _Label_text5;
	public UILabel _Label_button;
	/// <summary>
	/// Total remaining count across the box entries, written when an item entry is set up; Number2
	/// is the same total written for hero entries.
	/// </summary>
	public int Number;
	public int Number2;
	public UILabel _label_TextHelp1;
	public Camera tipCamera;
	[Tooltip("LOADING")]
	public GameObject loading;
	/// <summary>
	/// Both loading fields are only read by WaitForLoading here; the overlay stays up while
	/// loadingCount is above zero.
	/// </summary>
	public int loadingCount;
	public bool isLoading;
	private void Awake()
	{
		// A duplicate returns right after destroying itself, so no shared state is reset.
		if ((bool)Instance)
		{
			Object.Destroy(gameObject);
			return;
		}
		CurDrawIdx = 0;
		curBaseIdx = -1;
		Instance = this;
		allEffectsObjList.Clear();
		allEffectsIdList.Clear();
		// Hides the skip button and the lobby and shows the loading overlay until WaitForLoading
		// clears it.
		JapanDrawStars.Instance.HideSkipBtn();
		TownLobbyUI.Instance.Hide();
		loading.SetActive(true);
		loadingCount = 0;
		isLoading = false;
	}
	private void Start()
	{
		_obj_HelpUi.SetActive(false);
		_Label_Title.text = InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Title");
		_Label_text1.text = InGameMessageTable.GetPropertyFromLanguage("Extraction_Tip1");
		_Label_text2.text = InGameMessageTable.GetPropertyFromLanguage("Extraction_Tip2");
		_Label_text3.text = InGameMessageTable.GetPropertyFromLanguage("Extraction_Tip3");
		_Label_text4.text = InGameMessageTable.GetPropertyFromLanguage("Extraction_Tip4");
		_Label_text5.text = InGameMessageTable.GetPropertyFromLanguage("Extraction_Tip5");
		_Label_button.text = InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceConfirms");
		Localization();
		// The viewport follows the same UI camera as this object's UIStretch.
		toggleViewport.sourceCamera = GetComponent<UIStretch>().uiCamera;
		// Remembered so GotoShowGate can put the gate camera back before each gate animation moves
		// it.
		GateCamStartPos = GateCamera.gameObject.transform.localPosition;
		// Effect arrays are assigned here, overriding any inspector values. bgEffects must be set
		// before AddBgEffects runs.
		bgEffects = new EffectID[2]
		{
			EffectID.kFX_Draw_BG_L0,
			EffectID.kFX_Draw_BG_L1
		};
		AddBgEffects();
		baseEffects = new EffectID[2]
		{
			EffectID.kFX_Draw_Base_L0,
			EffectID.kFX_Draw_Base_L1
		};
		// The light, hero-show and star-show arrays each hold three entries, matching the tiers 0,
		// 1 and 2 that CheckCurGrade returns.
		lightEffects = new EffectID[3]
		{
			EffectID.kFX_Draw_Light_L1,
			EffectID.kFX_Draw_Light_L2,
			EffectID.kFX_Draw_Light_L3
		};
		gateEffects = new EffectID[3]
		{
			EffectID.kFX_Draw_Gatelight_01,
			EffectID.kFX_Draw_Gateglow_01,
			EffectID.kFX_Draw_Gate_Open
		};
		heroShowEffects = new EffectID[3]
		{
			EffectID.kFX_Draw_Heroshow_01,
			EffectID.kFX_Draw_Heroshow_02,
			EffectID.kFX_Draw_Heroshow_03
		};
		itemShowEffects = new EffectID[3]
		{
			EffectID.kFX_Draw_Itemshow_01,
			EffectID.kFX_Draw_Itemshow_02,
			EffectID.kFX_Draw_Itemshow_03
		};
		starShowEffects = new EffectID[3]
		{
			EffectID.kFX_Draw_Starshow_L4,
			EffectID.kFX_Draw_Starshow_L5,
			EffectID.kFX_Draw_Starshow_L6
		};
	}
	public void OnEnterHelp()
	{
		_obj_HelpUi.SetActive(true);
		tipCamera.enabled = true;
	}
	public void OncloseHelp()
	{
		_obj_HelpUi.SetActive(false);
		tipCamera.enabled = false;
	}
	private void Localization()
	{
		lbl_Title.text = InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Title");
		lbl_Reset.text = InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Reset");
	}
	private void Update()
	{
	}
	public void Show()
	{
		// Both 3D cameras stay off until a draw plays.
		drawCamera.enabled = false;
		GateCamera.enabled = false;
		base.gameObject.SetActive(true);
		Send_DrawList();
		if ((bool)TutorialUI.Instance && TutorialUI.Instance.IsTutorial())
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.KJapanDrawUI, base.gameObject);
		}
	}
	public void Hide()
	{
		base.gameObject.SetActive(false);
		tipCamera.enabled = false;
	}
	public void OnClickBackBtn()
	{
		Hide();
	}
	public void UpdateButtons()
	{
	}
	/// <summary>
	/// Exchange sort by ascending location, in place. Example: locations [3,1,2] become [1,3,2] on
	/// the first pass and [1,2,3] on the second. Order among equal locations is not kept.
	/// </summary>
	public void SortDrawInfoByOrder()
	{
		DrawInfo drawInfo = new DrawInfo();
		for (int i = 0; i < drawInfoList.Count; i++)
		{
			for (int j = i; j < drawInfoList.Count; j++)
			{
				if (drawInfoList[i].location > drawInfoList[j].location)
				{
					drawInfo = drawInfoList[i];
					drawInfoList[i] = drawInfoList[j];
					drawInfoList[j] = drawInfo;
				}
			}
		}
	}
	/// <summary>
	/// Registers the draw, reset and content reply handlers. It runs on every Send_DrawList, so
	/// each Show registers them again.
	/// </summary>
	public void AddPacket()
	{
		PacketManager.Instance.AddPacket(PacketType.draw_draw, Recv_Draw_Draw);
		PacketManager.Instance.AddPacket(PacketType.draw_reset, Recv_DrawReset);
		PacketManager.Instance.AddPacket(PacketType.draw_content, Recv_DrawContent);
	}
	public void Send_DrawList()
	{
		AddPacket();
		CPacket cPacket = new CPacket();
		C2S_DrawList bsonObject = new C2S_DrawList();
		cPacket.AddBsonPacket(bsonObject, PacketType.draw_list);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}
	/// <summary>
	/// A null packet leaves every field unchanged.
	/// </summary>
	public void Recv_DrawList(CPacket packet)
	{
		if (packet == null)
		{
			return;
		}
		serverTime = packet.GetBsonPacket<S2C_DrawList>().serverTime;
		// Cancelling first keeps repeated replies from stacking several one-second ticks.
		CancelInvoke("TimeTick");
		InvokeRepeating("TimeTick", 1f, 1f);
		DrawInfo[] info = packet.GetBsonPacket<S2C_DrawList>().info;
		drawInfoList.Clear();
		// minLocation ends up as the smallest location in the reply (0 when it lists no pool).
		minLocation = info.Length > 0 ? info[0].location : 0;
		if (info.Length >= 2)
		{
			for (int i = 1; i < info.Length; i++)
			{
				if (info[i].location <= minLocation)
				{
					minLocation = info[i].location;
				}
			}
		}
		for (int j = 0; j < info.Length; j++)
		{
			drawInfoList.Add(info[j]);
			// With no pool chosen, the pool at minLocation is taken; if several share it, the last
			// one wins. A chosen step pool (dropType 2) is swapped for the reply's dropType 2
			// entry so it gets fresh stage data. Any other chosen pool keeps its old object.
			if (CurDrawInfo.id == 0)
			{
				if (info[j].location == minLocation)
				{
					CurDrawInfo = info[j];
				}
			}
			else if (CurDrawInfo.dropType == 2 && info[j].dropType == CurDrawInfo.dropType)
			{
				CurDrawInfo = info[j];
			}
		}
		// Accounts at or below the First_PluckLevel level get the pool whose id equals
		// First_PluckID swapped into the lowest location and selected. Example: pool A at 1 (the
		// minimum) and that pool B at 5 end up as B at 1 and A at 5, so B sorts first.
		if (drawInfoList.Count > 0 && UserInfo.Instance.UserInfoData.accountInfo.level <= Table<GlobalTableData>.GetProperty("First_PluckLevel").Note)
		{
			int minLocationIndex = 0;
			int location = 0;
			for (int k = 0; k < drawInfoList.Count; k++)
			{
				if (drawInfoList[k].location == minLocation)
				{
					minLocationIndex = k;
				}
				if (drawInfoList[k].id == Table<GlobalTableData>.GetProperty("First_PluckID").Note)
				{
					location = drawInfoList[k].location;
					drawInfoList[k].location = minLocation;
					CurDrawInfo = drawInfoList[k];
				}
			}
			drawInfoList[minLocationIndex].location = location;
		}
		// Slots are only built and bound when the reply lists at least one pool.
		if (drawInfoList.Count > 0)
		{
			SortDrawInfoByOrder();
			CreateSlotObject(drawInfoList.Count);
			SetupSlotObject();
		}
		// Started by name, and once for each reply.
		StartCoroutine("WaitForLoading");
	}
	/// <summary>
	/// Keeps the loading overlay up until loading is reported finished.
	/// </summary>
	private IEnumerator WaitForLoading()
	{
		// Polled every fixed update. The loading overlay stays until isLoading has been set and
		// loadingCount has dropped to zero; with no pool listed nothing loads, so it goes at once.
		while ((!isLoading && drawInfoList.Count > 0) || loadingCount > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		loading.SetActive(false);
	}
	private void TimeTick()
	{
		serverTime++;
	}
	/// <summary>
	/// Adds only the missing widgets. Example: 3 existing and 5 needed creates 2 and leaves the
	/// existing 3 alone.
	/// </summary>
	private void CreateSlotObject(int slotDataCnt)
	{
		if (0 >= slotDataCnt || drawInfoList == null)
		{
			return;
		}
		int count = drawObjList.Count;
		if (count >= slotDataCnt)
		{
			return;
		}
		for (int i = 0; i < slotDataCnt - count; i++)
		{
			JapanDrawSlot slot = NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<JapanDrawSlot>();
			slot.gameObject.name = "JapanDrawSlot" + drawInfoList[i].location;
			drawObjList.Add(slot);
		}
	}
	/// <summary>
	/// Binds pool i to widget i. This needs at least as many widgets as pools, which
	/// CreateSlotObject provides when it is called first. Reposition and ShowCurDrawInfo run even
	/// when binding is skipped.
	/// </summary>
	private void SetupSlotObject()
	{
		if (drawInfoList != null && drawObjList != null)
		{
			int drawInfoCount = drawInfoList.Count;
			int count = drawObjList.Count;
			if (0 < drawInfoCount && 0 < count && drawInfoCount <= count)
			{
				for (int i = 0; i < count; i++)
				{
					if (i < drawInfoCount)
					{
						drawObjList[i].gameObject.SetActive(true);
						drawObjList[i].Setup(drawInfoList[i].name, drawInfoList[i].btnIcon, drawInfoList[i], _draggableCamera);
					}
					else
					{
						drawObjList[i].gameObject.SetActive(false);
					}
				}
			}
		}
		SlotReposition();
		ShowCurDrawInfo();
	}
	public void SlotReposition()
	{
		_slotRoot.repositionNow = true;
		_springPosition.enabled = false;
		// A fixed camera position puts the slot list back at its start; the numbers are tied to
		// this layout.
		_draggableCamera.transform.localPosition = new Vector3(1075.25f, 7.359375f, 0f);
	}
	public void ShowCurDrawInfo()
	{
		SetCurDrawBtn();
		bg_Img.SetTexture(CurDrawInfo.bgIcon, new Vector2(846f, 580f), CurDrawInfo.id);
		// Boxed pools (dropType 3 and 4) show the item box and request its content, whose reply
		// fills the box slots and labels.
		if (CurDrawInfo.dropType == 3 || CurDrawInfo.dropType == 4)
		{
			item_box.SetActive(true);
			SetCurItemBox();
		}
		else
		{
			item_box.SetActive(false);
		}
		// Step pools show only the step button: it is set up for the next step while stageNum is 0
		// or more, and shown as finished below 0. Other pools show a single one-draw button when
		// manyDropItemId is 0, and otherwise both the one-draw and the many-draw buttons.
		if (CurDrawInfo.dropType == 2)
		{
			drawBtn_Many_One.gameObject.SetActive(false);
			drawBtn_Many_Many.gameObject.SetActive(false);
			drawBtn_One_One.gameObject.SetActive(false);
			drawBtn_Step.gameObject.SetActive(true);
			if (CurDrawInfo.stageNum >= 0)
			{
				drawBtn_Step.Setup(CurDrawInfo.manyDropTimes, CurDrawInfo.manyDropItemId, CurDrawInfo.manyDropItemCount, true);
			}
			else
			{
				drawBtn_Step.SetupStepOver();
			}
		}
		else if (CurDrawInfo.manyDropItemId == 0)
		{
			drawBtn_Many_One.gameObject.SetActive(false);
			drawBtn_Many_Many.gameObject.SetActive(false);
			drawBtn_One_One.gameObject.SetActive(true);
			drawBtn_Step.gameObject.SetActive(false);
			drawBtn_One_One.Setup(1, CurDrawInfo.oneDropItemId, CurDrawInfo.oneDropItemCount, false);
		}
		else
		{
			drawBtn_Many_One.gameObject.SetActive(true);
			drawBtn_Many_Many.gameObject.SetActive(true);
			drawBtn_One_One.gameObject.SetActive(false);
			drawBtn_Step.gameObject.SetActive(false);
			drawBtn_Many_One.Setup(1, CurDrawInfo.oneDropItemId, CurDrawInfo.oneDropItemCount, false);
			drawBtn_Many_Many.Setup(CurDrawInfo.manyDropTimes, CurDrawInfo.manyDropItemId, CurDrawInfo.manyDropItemCount, true);
		}
		// Only dropType 3 pools can be reset.
		if (CurDrawInfo.dropType == 3)
		{
			ResetBtn.SetActive(true);
		}
		else
		{
			ResetBtn.SetActive(false);
		}
		ShowCurDrawInfoFrame();
		// Pools of types 1 and 2 have no box, so their labels are cleared. Box types get theirs
		// from SetupBoxSlotObject, and any other type keeps the previous text.
		if (CurDrawInfo.dropType == 1 || CurDrawInfo.dropType == 2)
		{
			Label_info.text = string.Empty;
			Label_Reward.text = string.Empty;
		}
	}
	/// <summary>
	/// Highlights by location, relying on drawObjList being index-aligned with drawInfoList; pools
	/// sharing a location would all be highlighted.
	/// </summary>
	private void ShowCurDrawInfoFrame()
	{
		for (int i = 0; i < drawInfoList.Count; i++)
		{
			if (drawInfoList[i].location == CurDrawInfo.location)
			{
				drawObjList[i].selectObj.SetActive(true);
			}
			else
			{
				drawObjList[i].selectObj.SetActive(false);
			}
		}
	}
	public void SetCurDrawBtn()
	{
	}
	public void SetCurItemBox()
	{
		Send_DrawContent();
	}
	/// <summary>
	/// isMany picks the many-draw cost over the single draw for the pool CurDrawInfo.id.
	/// </summary>
	public void Send_Draw_Draw(bool isMany)
	{
		CPacket cPacket = new CPacket();
		C2S_Draw_draw bsonObject = new C2S_Draw_draw();
		bsonObject.isMany = isMany;
		bsonObject.uid = CurDrawInfo.id;
		cPacket.AddBsonPacket(bsonObject, PacketType.draw_draw);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}
	private void Recv_Draw_Draw(CPacket packet)
	{
		if (packet != null)
		{
			S2C_Draw_draw bsonPacket = packet.GetBsonPacket<S2C_Draw_draw>();
			// Only result 0 starts the sequence; other results leave the screen as it is.
			if (bsonPacket.result == 0)
			{
				boxInfo = bsonPacket.boxInfo;
				TopInfoUI.Instance.Hide();
				GotoShowGate();
			}
		}
	}
	/// <summary>
	/// Hides every cached effect left from an earlier draw, skipping entries their timers have
	/// destroyed, then shows the skip button and replays the gate from its start camera position.
	/// </summary>
	public void GotoShowGate()
	{
		if (allEffectsObjList.Count > 0)
		{
			for (int i = 0; i < allEffectsObjList.Count; i++)
			{
				if (allEffectsObjList[i] != null)
				{
					allEffectsObjList[i].SetActive(false);
				}
			}
		}
		JapanDrawStars.Instance.ShowSkipBtn();
		Instance.isFirstSkip = false;
		GateCamera.transform.localPosition = GateCamStartPos;
		StartGateAni();
	}
	public void GotoShowDraw()
	{
		StartDrawAni();
	}
	/// <summary>
	/// Runs once per reward. It shows the result screen when every reward has been revealed, and
	/// otherwise spawns the first base effect and prepares the model or card for
	/// boxInfo[CurDrawIdx].
	/// </summary>
	public void StartDrawAni()
	{
		curBaseIdx = -1;
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
		drawCamera.enabled = true;
		GateCamera.enabled = false;
		// Resetting to 0 here readies the index for the next draw.
		if (CurDrawIdx >= boxInfo.Length)
		{
			ShowResult();
			CurDrawIdx = 0;
			return;
		}
		if (baseEffectsObjList.Count > 0)
		{
			for (int i = 0; i < baseEffectsObjList.Count; i++)
			{
				baseEffectsObjList[i].SetActive(false);
			}
		}
		AddBaseEffects();
		JapanDrawItemCardUI.Instance.gameObject.transform.localPosition = new Vector3(0f, 0f, 1f);
		// Type 0 is a hero and loads a hidden 3D model. Type 1 is an item and fills the card UI.
		// Any other type gets neither a model nor a sound.
		if (boxInfo[CurDrawIdx].type == 0)
		{
			HeroTableData heroData = HeroTable.GetProperty(boxInfo[CurDrawIdx].itemId);
			DisplayCharacterModel(heroData.DataCode, heroData.Grade);
			if (CheckIsShowStar(ItemType.kHero, heroData))
			{
				SoundManager.Instance.PlaySound("chouren_star");
			}
			else
			{
				SoundManager.Instance.PlaySound("chouren");
			}
		}
		else if (boxInfo[CurDrawIdx].type == 1)
		{
			ItemTableData itemData = ItemTable.GetProperty(boxInfo[CurDrawIdx].itemId);
			DisplayItemCardModel(itemData.AtlasType, itemData.IconID, itemData.name, itemData.Grade);
			if (CheckIsShowStar(ItemType.kItem))
			{
				SoundManager.Instance.PlaySound("chouren_star");
			}
			else
			{
				SoundManager.Instance.PlaySound("chouren");
			}
		}
	}
	private void StartGateAni()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
		drawCamera.enabled = false;
		GateCamera.enabled = true;
		SoundManager.Instance.PlaySound("open_door");
		AddGateOpenEffect();
	}
	/// <summary>
	/// The gate effect is spawned with its Animator off, and OpenGate switches it on straight away
	/// and plays the gate camera clip.
	/// </summary>
	public void AddGateOpenEffect()
	{
		GateOpen = AddEffect(_gatePosition, gateEffects[2], false);
		GateOpen.GetComponent<Animator>().enabled = false;
		OpenGate();
	}
	public void AddGateLightEffect()
	{
		AddEffect(_gatePosition, gateEffects[0], false);
	}
	/// <summary>
	/// Once every reward has been shown, hands back to StartDrawAni, which then opens the result
	/// screen; otherwise it moves to the draw camera and clears the previous model before the shine
	/// effect.
	/// </summary>
	public void AddShineInEffect()
	{
		if (CurDrawIdx == boxInfo.Length)
		{
			StartDrawAni();
			return;
		}
		drawCamera.enabled = true;
		GateCamera.enabled = false;
		if (_modelObject != null)
		{
			Object.Destroy(_modelObject);
		}
		AddEffect(_modelPosition, EffectID.kFX_Draw_Gatelight_02, false);
	}
	public void AddShineOutEffect()
	{
		AddEffect(_modelPosition, EffectID.KFX_Draw_Base_L3, false);
	}
	public void OpenGate()
	{
		if (GateOpen != null)
		{
			GateOpen.GetComponent<Animator>().enabled = true;
		}
		GateOpen.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
		GateCamera.gameObject.GetComponent<Animation>().Play("GateCamera");
	}
	public void AddGateGlowEffect()
	{
		AddEffect(_gatePosition, gateEffects[1], false);
	}
	/// <summary>
	/// Clears the last model and card and the skip button before the result screen opens.
	/// </summary>
	public void ShowResult()
	{
		if (_modelObject != null)
		{
			Object.Destroy(_modelObject);
		}
		if (JapanDrawItemCardUI.Instance != null && JapanDrawItemCardUI.Instance.gameObject.activeSelf)
		{
			JapanDrawItemCardUI.Instance.Hide();
		}
		JapanDrawStars.Instance.HideSkipBtn();
		JapanDrawResult.Instance.Show();
	}
	/// <summary>
	/// A prefab that fails to load changes nothing, including CurGrade. A loaded model starts
	/// inactive and is shown by AddItemShowEffects.
	/// </summary>
	public void DisplayCharacterModel(string dataCode, int grade)
	{
		string path = ResourceManager.CharacterPath() + dataCode;
		GameObject modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
		if (modelPrefab != null)
		{
			if (_modelObject != null)
			{
				Object.Destroy(_modelObject);
			}
			_modelObject = NGUITools.AddChild(_modelPosition.gameObject, modelPrefab);
			_modelObject.gameObject.SetActive(false);
			CurGrade = grade;
		}
	}
	/// <summary>
	/// The card is filled with the current reward's itemNum but hidden until AddItemShowEffects
	/// shows it.
	/// </summary>
	public void DisplayItemCardModel(bool atlasType, string dataCode, string name, int grade)
	{
		if (_modelObject != null)
		{
			Object.Destroy(_modelObject);
		}
		JapanDrawItemCardUI.Instance.Setup(atlasType, dataCode, name, grade, boxInfo[CurDrawIdx].itemNum);
		JapanDrawItemCardUI.Instance.Hide();
		CurGrade = grade;
	}
	/// <summary>
	/// Background effects use kBG, so they bypass the cache and each call creates new instances.
	/// </summary>
	public void AddBgEffects()
	{
		if (bgEffects.Length > 0)
		{
			for (int i = 0; i < bgEffects.Length; i++)
			{
				AddEffect(_modelPosition, bgEffects[i], false, JpEffectType.kBG);
			}
		}
	}
	/// <summary>
	/// Each call advances curBaseIdx. With two base effects, the first and second calls spawn L0
	/// and L1, the third spawns the light effect for the grade, and later calls do nothing.
	/// </summary>
	public void AddBaseEffects()
	{
		if (baseEffects.Length > 0)
		{
			curBaseIdx++;
			if (curBaseIdx < baseEffects.Length)
			{
				AddEffect(_modelPosition, baseEffects[curBaseIdx], false);
			}
			else if (curBaseIdx == baseEffects.Length)
			{
				AddLightEffects();
			}
		}
	}
	/// <summary>
	/// Tier index from CheckCurGrade: grade 4 gives index 1, Light_L2.
	/// </summary>
	public void AddLightEffects()
	{
		if (lightEffects.Length > 0)
		{
			AddEffect(_modelPosition, lightEffects[CheckCurGrade()], false);
		}
	}
	/// <summary>
	/// Heroes get their model shown and played with skill1, a sound named from the first four
	/// characters of DataCode plus "skill" (so DataCode needs at least four characters), and a
	/// shine effect and a show effect for the tier. Items get their card shown with its tween
	/// stopped.
	/// </summary>
	public void AddItemShowEffects()
	{
		if (boxInfo[CurDrawIdx].type == 0)
		{
			_modelObject.gameObject.SetActive(true);
			_modelObject.gameObject.AddComponent<UICharacter>().PlayAnimation("skill1");
			HeroTableData property = HeroTable.GetProperty(boxInfo[CurDrawIdx].itemId);
			string eventName = property.DataCode.Substring(0, 4) + "skill";
			SoundManager.Instance.PlaySound(eventName);
			AddEffect(_modelPosition, EffectID.kFX_Draw_Shine_01, false);
			AddEffect(_modelPosition, heroShowEffects[CheckCurGrade()], false);
		}
		else if (boxInfo[CurDrawIdx].type == 1)
		{
			JapanDrawItemCardUI.Instance.Show();
			JapanDrawItemCardUI.Instance.gameObject.GetComponent<TweenPosition>().enabled = false;
		}
		ShowStar();
	}
	/// <summary>
	/// Grade 4 and up get itemShowEffects[2] as a fire effect, which is not cached and is created
	/// anew each time; lower grades reuse the cached itemShowEffects[0].
	/// </summary>
	public void AddItemShowEffect2()
	{
		if (JapanDrawItemCardUI.Instance != null)
		{
			if (CurGrade >= 4)
			{
				AddEffect(JapanDrawItemCardUI.Instance.FirePosition, itemShowEffects[2], false, JpEffectType.kFire);
			}
			else
			{
				AddEffect(JapanDrawItemCardUI.Instance.FirePosition, itemShowEffects[0], false);
			}
		}
	}
	/// <summary>
	/// ItemShowOver and ItemShowEnd switch the card's TweenPosition on and off.
	/// </summary>
	public void ItemShowOver()
	{
		JapanDrawItemCardUI.Instance.gameObject.GetComponent<TweenPosition>().enabled = true;
	}
	public void ItemShowEnd()
	{
		JapanDrawItemCardUI.Instance.gameObject.GetComponent<TweenPosition>().enabled = false;
	}
	/// <summary>
	/// Items qualify at grade 4 or more (tier 1 or higher). Heroes qualify when their PublicNotice
	/// is 1, and a null hero never does. With no arguments the item rule applies.
	/// </summary>
	public bool CheckIsShowStar(ItemType type = ItemType.kItem, HeroTableData heroData = null)
	{
		switch (type)
		{
		case ItemType.kItem:
			if (CheckCurGrade() >= 1)
			{
				return true;
			}
			return false;
		case ItemType.kHero:
			if (heroData != null)
			{
				if (heroData.PublicNotice == 1)
				{
					return true;
				}
				return false;
			}
			return false;
		default:
			return false;
		}
	}
	/// <summary>
	/// Only heroes get the star animation, whose clip name comes from the grade: grade 5 plays
	/// "star_05".
	/// </summary>
	public void ShowStar()
	{
		NativeDebug.LogError("ShowStar");
		if (boxInfo[CurDrawIdx].type == 0 && CheckIsShowStar(ItemType.kHero, HeroTable.GetProperty(boxInfo[CurDrawIdx].itemId)))
		{
			JapanDrawStars.Instance.starAnimation.gameObject.SetActive(true);
			JapanDrawStars.Instance.starAnimation.Play("star_0" + CurGrade);
		}
	}
	public void ShowNameLabel()
	{
		JapanDrawStars.Instance.ShowName(boxInfo[CurDrawIdx].itemId);
	}
	/// <summary>
	/// Cost is resetSpend + surplusRatio * remaining / 10000 in integer math. Example: 100 + 500 *
	/// 30 / 10000 = 100 + 1 = 101. If the player has enough gems, the confirm box calls
	/// Send_DrawReset by name on this object; otherwise it offers BuyGem.
	/// </summary>
	public void OnClickResetBtn()
	{
		if (isGemEnough())
		{
			int num = 0;
			for (int i = 0; i < boxInfoList.Count; i++)
			{
				num += boxInfoList[i].itemCount;
			}
			int num2 = CurDrawInfo.resetSpend + CurDrawInfo.surplusRatio * num / 10000;
			string propertyFromLanguage = InGameMessageTable.GetPropertyFromLanguage("Reset");
			string messageText = string.Format(InGameMessageTable.GetPropertyFromLanguage("DrawPersonal_Reset"), num2);
			MessageBoxUI.Instance.PushMessageBox(messageText, base.gameObject, "Send_DrawReset", propertyFromLanguage);
		}
		else if ((bool)MessageBoxUI.Instance)
		{
			string propertyFromLanguage2 = InGameMessageTable.GetPropertyFromLanguage("Buy");
			string messageText2 = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("Gem"));
			MessageBoxUI.Instance.PushMessageBox(messageText2, base.gameObject, "BuyGem", propertyFromLanguage2);
		}
		else
		{
			Debug.Log("Not found MessageBox");
		}
	}
	/// <summary>
	/// Uses the same cost formula as OnClickResetBtn; gems equal to the cost count as enough.
	/// </summary>
	public bool isGemEnough()
	{
		int num = 0;
		for (int i = 0; i < boxInfoList.Count; i++)
		{
			num += boxInfoList[i].itemCount;
		}
		int num2 = CurDrawInfo.resetSpend + CurDrawInfo.surplusRatio * num / 10000;
		int gem = UserInfo.Instance.UserInfoData.gem;
		if (num2 > gem)
		{
			return false;
		}
		return true;
	}
	public void BuyGem()
	{
		TopInfoUI.Instance.OnJewelButtonClick();
	}
	public void Send_DrawReset()
	{
		CPacket cPacket = new CPacket();
		C2S_DrawReset bsonObject = new C2S_DrawReset();
		bsonObject.uid = CurDrawInfo.id;
		cPacket.AddBsonPacket(bsonObject, PacketType.draw_reset);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}
	/// <summary>
	/// A successful reset asks for the content again, so the box slots and labels refresh; a
	/// failure changes nothing.
	/// </summary>
	private void Recv_DrawReset(CPacket packet)
	{
		if (packet != null && packet.GetBsonPacket<S2C_DrawReset>().result == 0)
		{
			Send_DrawContent();
		}
	}
	public void Send_DrawContent()
	{
		CPacket cPacket = new CPacket();
		C2S_DrawContent bsonObject = new C2S_DrawContent();
		bsonObject.uid = CurDrawInfo.id;
		cPacket.AddBsonPacket(bsonObject, PacketType.draw_content);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}
	/// <summary>
	/// Replaces boxInfoList with the reply. An empty reply skips the rebuild, so the box widgets
	/// keep their previous state.
	/// </summary>
	private void Recv_DrawContent(CPacket packet)
	{
		if (packet != null)
		{
			drawcontent = packet.GetBsonPacket<S2C_DrawContent>();
			boxInfoList.Clear();
			for (int i = 0; i < drawcontent.boxInfo.Length; i++)
			{
				boxInfoList.Add(drawcontent.boxInfo[i]);
			}
			if (boxInfoList.Count > 0)
			{
				CreateBoxSlotObject(boxInfoList.Count);
				SetupBoxSlotObject();
			}
		}
	}
	/// <summary>
	/// Every integer falls into one of the three branches, so the result is always 0, 1 or 2: grade
	/// 3 or below gives 0, 4 gives 1, and 5 or above gives 2.
	/// </summary>
	public int CheckCurGrade()
	{
		if (CurGrade <= 3)
		{
			return 0;
		}
		if (CurGrade == 4)
		{
			return 1;
		}
		if (CurGrade >= 5)
		{
			return 2;
		}
		return -1;
	}
	public GameObject AddEffect(GameObject posObj, EffectID effectID, bool attach, JpEffectType type = JpEffectType.kNormal)
	{
		// Normal effects are cached by id. A second request restarts the existing object by
		// toggling it off and on, so each id has at most one live normal instance; one that its
		// DestroyTimer has destroyed is passed over and a new one created. Background and fire
		// effects skip the cache, so every call creates a new one.
		if (type == JpEffectType.kNormal && allEffectsIdList.Count > 0)
		{
			for (int i = 0; i < allEffectsIdList.Count; i++)
			{
				if (allEffectsIdList[i] == effectID && allEffectsObjList[i] != null)
				{
					allEffectsObjList[i].SetActive(false);
					allEffectsObjList[i].SetActive(true);
					return allEffectsObjList[i];
				}
			}
		}
		EffectInfo propertyFromEffectID = EffectInfoTable.GetPropertyFromEffectID(effectID);
		// posObj gets a NavMeshAgent if it has none; its rotation is copied onto unattached
		// effects.
		NavMeshAgent navMeshAgent = posObj.GetComponent<NavMeshAgent>();
		if (navMeshAgent == null)
		{
			navMeshAgent = posObj.gameObject.AddComponent<NavMeshAgent>();
		}
		if (propertyFromEffectID != null && navMeshAgent != null)
		{
			if (!string.IsNullOrEmpty(propertyFromEffectID.EffectSound))
			{
				SoundManager.Instance.PlaySound(propertyFromEffectID.EffectSound);
			}
			GameObject effectPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(propertyFromEffectID.PrefabPath);
			if (effectPrefab != null)
			{
				GameObject effectObj = null;
				// The table's bone name is looked up under this UI. With attach the effect is
				// parented to the bone; without it, the effect is placed at the bone's world
				// position, or at posObj's when no bone is found.
				GameObject boneObj = SystemUtil.FindChild(base.transform, propertyFromEffectID.Bone);
				Vector3 effectPosition = new Vector3(0f, 0f, 0f);
				if (boneObj != null)
				{
					if (attach)
					{
						effectObj = NGUITools.AddChild(boneObj, effectPrefab);
					}
					else
					{
						effectObj = (GameObject)Object.Instantiate(effectPrefab);
						effectPosition = boneObj.transform.position;
					}
				}
				else
				{
					effectObj = (GameObject)Object.Instantiate(effectPrefab);
					if (attach)
					{
						effectObj.transform.parent = base.transform.parent;
						effectPosition = posObj.gameObject.transform.localPosition;
					}
					else
					{
						effectPosition = posObj.gameObject.transform.position;
					}
				}
				Vector3 eulerAngles = navMeshAgent.transform.eulerAngles;
				if (effectObj != null && !attach)
				{
					effectObj.transform.position = effectPosition;
					effectObj.transform.eulerAngles = eulerAngles;
				}
				// A positive LifeTime adds a DestroyTimer; once it has run, the cache entry reads
				// as null and the next request creates a new object.
				if (propertyFromEffectID.LifeTime > 0f)
				{
					effectObj.AddComponent<DestroyTimer>().LengthFrame = propertyFromEffectID.LifeTime;
				}
				if (type == JpEffectType.kNormal)
				{
					allEffectsIdList.Add(effectID);
					allEffectsObjList.Add(effectObj);
				}
				return effectObj;
			}
			// A missing prefab is logged and null is returned, as it is when the table has no
			// entry for the id.
			NativeDebug.LogError("Effect Prefab Not Found Path : " + propertyFromEffectID.PrefabPath);
		}
		return null;
	}
	/// <summary>
	/// Like CreateSlotObject, it only adds the missing box widgets and never removes any.
	/// </summary>
	private void CreateBoxSlotObject(int slotDataCnt)
	{
		if (0 >= slotDataCnt || boxInfoList == null)
		{
			return;
		}
		int count = boxObjList.Count;
		if (count >= slotDataCnt)
		{
			return;
		}
		for (int i = 0; i < slotDataCnt - count; i++)
		{
			JapanDrawBoxSlot boxSlot = NGUITools.AddChild(_box_slotRoot.gameObject, _box_slotPrefab).GetComponent<JapanDrawBoxSlot>();
			boxSlot.gameObject.name = "JapanDrawBoxSlot" + i;
			boxObjList.Add(boxSlot);
		}
	}
	/// <summary>
	/// Binds entry i to widget i as a hero (type 0) or an item (type 1); widgets past the entry
	/// count are hidden. Each bound entry recomputes the same total of itemCount and rewrites the
	/// labels, so the result does not depend on which entry is last.
	/// </summary>
	private void SetupBoxSlotObject()
	{
		if (boxInfoList != null && boxObjList != null)
		{
			int boxInfoCount = boxInfoList.Count;
			int count = boxObjList.Count;
			if (0 < boxInfoCount && 0 < count && boxInfoCount <= count)
			{
				for (int i = 0; i < count; i++)
				{
					if (i < boxInfoCount)
					{
						boxObjList[i].gameObject.SetActive(true);
						if (boxInfoList[i].type == 0)
						{
							boxObjList[i].SetupHero(boxInfoList[i].itemId, boxInfoList[i].itemNum, boxInfoList[i].itemCount);
							int remainingCount = 0;
							for (int j = 0; j < boxInfoList.Count; j++)
							{
								remainingCount += boxInfoList[j].itemCount;
							}
							Number2 = remainingCount;
							Label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Pluck_ResidueTime"), Number2);
							// The reward label shows the item and its count when only
							// LastRewardItem is set, the hero with count 1 when only
							// LastRewardHero is set, and is cleared when neither is set; with both
							// set it keeps its previous text.
							if (drawcontent.LastRewardItem != 0)
							{
								string itemName = ItemTable.GetProperty(drawcontent.LastRewardItem).name;
								if (itemName != null && drawcontent.LastRewardHero == 0)
								{
									Label_Reward.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PersonalPluck_Reward"), itemName, drawcontent.LastRewardCount);
								}
							}
							if (drawcontent.LastRewardHero != 0)
							{
								string heroName = HeroTable.GetProperty(drawcontent.LastRewardHero).name;
								if (heroName != null && drawcontent.LastRewardItem == 0)
								{
									Label_Reward.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PersonalPluck_Reward"), heroName, 1);
								}
							}
							if (drawcontent.LastRewardHero == 0 && drawcontent.LastRewardItem == 0)
							{
								Label_Reward.text = string.Empty;
							}
						}
						else if (boxInfoList[i].type == 1)
						{
							boxObjList[i].SetupItem(boxInfoList[i].itemId, boxInfoList[i].itemNum, boxInfoList[i].itemCount);
							int remainingCount = 0;
							for (int k = 0; k < boxInfoList.Count; k++)
							{
								remainingCount += boxInfoList[k].itemCount;
							}
							Number = remainingCount;
							Label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Pluck_ResidueTime"), Number);
							if (drawcontent.LastRewardItem != 0)
							{
								string itemName = ItemTable.GetProperty(drawcontent.LastRewardItem).name;
								if (itemName != null && drawcontent.LastRewardHero == 0)
								{
									Label_Reward.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PersonalPluck_Reward"), itemName, drawcontent.LastRewardCount);
								}
							}
							if (drawcontent.LastRewardHero != 0)
							{
								string heroName = HeroTable.GetProperty(drawcontent.LastRewardHero).name;
								if (heroName != null && drawcontent.LastRewardItem == 0)
								{
									Label_Reward.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PersonalPluck_Reward"), heroName, 1);
								}
							}
							if (drawcontent.LastRewardHero == 0 && drawcontent.LastRewardItem == 0)
							{
								Label_Reward.text = string.Empty;
							}
						}
					}
					else
					{
						boxObjList[i].gameObject.SetActive(false);
					}
				}
			}
		}
		BoxSlotReposition();
	}
	/// <summary>
	/// A fixed camera position puts the box list back at its start.
	/// </summary>
	public void BoxSlotReposition()
	{
		_box_slotRoot.repositionNow = true;
		_box_springPosition.enabled = false;
		_box_draggableCamera.transform.localPosition = new Vector3(1066.145f, 336.0313f, 0f);
	}
}
