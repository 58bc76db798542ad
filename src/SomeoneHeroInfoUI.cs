/*
 * Fills a detail panel for another player's hero, looked up by uid through SomeoneUI, and shows it
 * in place of that player's hero list. Setup is the entry point: it fetches the hero record and
 * its table row, applies bond rates, and writes stats and labels. It then calls ShowEquipItems,
 * ShowSkills, ExpGuage and GetHeroModel in that order, and repositions the title table one frame
 * later. _aHero and _heroData keep the hero last shown, and the skill and equipment click handlers
 * read them afterwards to build tooltips. Show and Hide switch this panel against the list, top
 * bar and background, and Hide also destroys the spawned 3D model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SomeoneHeroInfoUI : MonoBehaviour {
	/// <summary>
	/// Fixed captions localized in Start. Element i receives the text for key i of the key array in
	/// Localization.
	/// </summary>
	public UILabel[] _staticLabels;

	public HeroUIStateInfo _state;
	public UILabel _heroName;
	public UILabel _heroTitle;
	public UITable _heroTitleRoot;
	public UILabel _heroType;
	public UILabel _heroLevel;
	public UILabel _heroLevelPercent;
	public UILabel _heroUP;//Enchant
	public UILabel _heroAttack;
	public UILabel _heroDefence;
	public UILabel _heroHP;
	public UILabel _heroQualityDes;
	public UILabel _heroRaceDes;
	public UILabel _heroQuality;
	public UILabel _heroRace;
	public UILabel _heroFightRatio;

	public UILabel _lblGrade;

	[Header("Skills")]
	public UISprite[] _skillSlots;
	/// <summary>
	/// Skill rows parallel to _skillSlots. ShowSkills refills them and OnClickSkill reads them to
	/// build tooltips. An entry left null means that slot shows no tooltip.
	/// </summary>
	public SkillTableData[] _skillDatas;
	/// <summary>
	/// Anchors for the skill tooltips. Each anchor's world position is projected through the camera
	/// to place its tooltip.
	/// </summary>
	public GameObject[] _skillPositions;
	/// <summary>
	/// OnClickSkill caches this the first time it finds the camera named "SomeoneCamera".
	/// </summary>
	private Camera _mainCamera;

	[Space(1)]
	[Header("EquipItems")]
	public UIButton[] _equipItems; //accessory, weapon, armor, attribute
	/// <summary>
	/// SetGradeStar indexes _labelEquipStep and _tableEquipGrades by ItemTypeEnum value minus one.
	/// ShowEquipItems indexes _labelItemGrades and _buttonEquips by fixed slots: 0 accessory, 1
	/// weapon, 2 armor.
	/// </summary>
	public UILabel[] _labelEquipStep;
	public UILabel[] _labelItemGrades; //equip items grade name
	public UITable[] _tableEquipGrades;
	public UISprite[] _spriteEquipAccessoryGrade;
	public UISprite[] _spriteEquipAromorGrade;
	public UISprite[] _spriteEquipWeaponGrade;
	public UIButton[] _buttonEquips;

	public UISprite _expImage;
	public UISprite _teamMemberImage;

	/// <summary>
	/// Attribute Image
	/// </summary>
	public UISprite _imageAttribute;
	public UIButton _btnBackAttribute;

	/// <summary>
	/// Background sprite name for the attribute button when the hero has no usable attribute item.
	/// It starts empty and is assigned inside Setup.
	/// </summary>
	private string _strDefaultBackAttribute = string.Empty;

    /// <summary>
    /// 
    /// 내부 데이터
    /// 
    /// </summary>
    private SomeoneInfo _aHero; // 현재 슬롯에 출력되고있는 캐릭터 정보
    private HeroTableData _heroData;//출력할 캐릭터 정보

	private HeroTableData[] AllHeroData;//attackType, defestType ... 그룹핑에 사용

	//3D model
	private GameObject _heroModelObj;
	/// <summary>
	/// Parent under which GetHeroModel spawns the model. The spawned instance is kept in
	/// _heroModelObj so the next Setup or Hide can destroy it.
	/// </summary>
	public GameObject _heroModelPosition;

	/// <summary>
	/// Sets the two description captions directly, then the fixed captions through Localization.
	/// </summary>
	void Start() {
		_heroQualityDes.text = InGameMessageTable.GetPropertyFromLanguage("Aptitude");
		_heroRaceDes.text = InGameMessageTable.GetPropertyFromLanguage("HeroRace");

		Localization();
    }

	void Localization() {
		// Keys pair with _staticLabels by position. Reordering either the keys or the labels in
		// the scene changes which caption each label shows.
		string[] localizationKey = { "Attack", "Defense", "HP", "Type", "Level", "Text_HeroUI_Info_Skill", "Enchant", "_txtHeroInfoPartyMember" };
		for (int i = 0; i < _staticLabels.Length; i++) {
			// A null label is logged and skipped, and the loop goes on with the next index.
			if (_staticLabels[i] != null && localizationKey[i] != null) {
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(localizationKey[i]);
			}
			else {
				Debug.Log("※ Localization Failed : Index [" + i + "]");
			}
		}
	}

	/// <summary>
	/// 
	/// Hero Information UI Control
	/// 
	/// </summary>
	public void Show() {
		// Hides the hero list and the shared top bar and background while the detail view is open.
		// Hide turns each of these back on.
		SomeoneUI.Instance._listUI.gameObject.SetActive(false);
		gameObject.SetActive(true);

		TopInfoUI.Instance.gameObject.SetActive(false);
		HeroBG.Instance.gameObject.SetActive(false);
	}
	public void Hide() {
		// The model is a child of this panel, so it is destroyed before deactivation and does not
		// remain for the next hero.
		if (_heroModelObj != null) {
			DestroyModel(_heroModelObj);
		}

		gameObject.SetActive(false);

		TopInfoUI.Instance.gameObject.SetActive(true);
		HeroBG.Instance.gameObject.SetActive(true);
		SomeoneUI.Instance._listUI.gameObject.SetActive(true);
	}



	/// <summary>
	/// 
	/// Information Setup and Init
	/// 
	/// </summary>
	public void Setup(int uid) {
		// Nothing changes when the uid is zero or below, when SomeoneUI is absent, or when the uid
		// or its table row is not found. In those cases the panel keeps whatever it showed before.
		if (0 < uid && SomeoneUI.Instance != null) {
			_aHero = SomeoneUI.Instance.GetProperty(uid);
			if (_aHero != null) {
				_heroData = HeroTable.GetProperty(_aHero.hero_table_id);
				// Bond rates are computed against all of the other player's heroes. They are
				// stored on the hero record before SomeoneHeroStatus is called below with that
				// same record.
				int[] fetter = HeroInven.Instance.GetOtherHeroFetterRate(_heroData, SomeoneUI.Instance.AllData);
				_aHero.FetterAtkRate = fetter[(int)HeroFetter.FETTER_OPTION_TYPE.FETTERATK];
				_aHero.FetterDefRate = fetter[(int)HeroFetter.FETTER_OPTION_TYPE.FETTERDEF];
				_aHero.FetterHpRate = fetter[(int)HeroFetter.FETTER_OPTION_TYPE.FETTERHP];

				if (_heroData != null) {
					_heroName.text = _heroData.Name;
					_heroLevel.text = _aHero.level.ToString();
					// Enchant count is shown with a leading plus, e.g. enchant 3 gives "+3".
					_heroUP.text = "+" + _aHero.enchant.ToString();
					_heroQuality.text = _heroData.Quality.ToString();
					_heroRace.text = _heroData.Race;

					_heroTitle.text = _heroData.Title;

					//calculate the bonus with all considerd
					HeroUIConst.HeroStatus heroStatus = HeroUIDataManager.Instance.SomeoneHeroStatus(_aHero, _heroData);
					// On a null status, the attack, defence and HP labels keep the previous hero's
					// values.
					if (heroStatus != null) {
						_heroAttack.text = heroStatus.attack.ToString("N0");
						_heroDefence.text = heroStatus.defense.ToString("N0");
						_heroHP.text = heroStatus.hp.ToString("N0");
					}
					else {
						Debug.Log("The Hero status null");
					}


					//Sprites
					string typeIconName = string.Empty;
					// Maps the numeric hero type to a localized type name. An unknown type is
					// logged and leaves the label empty.
					switch (_heroData.HeroType) {
						case (int)War.HeroType.Attack: typeIconName = InGameMessageTable.GetPropertyFromLanguage("AttackType"); break;
						case (int)War.HeroType.Defense: typeIconName = InGameMessageTable.GetPropertyFromLanguage("DefenseType"); break;
						case (int)War.HeroType.Support: typeIconName = InGameMessageTable.GetPropertyFromLanguage("SupportType"); break;
						case (int)War.HeroType.Material: typeIconName = InGameMessageTable.GetPropertyFromLanguage("MaterialType"); break;
                        case (int)War.HeroType.Intensity: typeIconName = InGameMessageTable.GetPropertyFromLanguage("IntensityType"); break;
						default: Debug.Log("There is No Herotype of [" + _heroData.HeroType + "]"); break;
					}
					_heroType.text = typeIconName;	

					if (_lblGrade != null) {
						// Grades of zero or below are shown as "0".
						if (0 < _heroData.Grade) {
							_lblGrade.text = _heroData.Grade.ToString();
						}
						else {
							_lblGrade.text = "0";
						}
					}

					// While the field is still empty, the fallback background is the hard-coded
					// name. On later calls it is taken from the global "AttributeDefaultBackImg"
					// entry when that entry exists. A found attribute item shows its icon and back
					// sprite. Otherwise the icon is hidden and the fallback background is used.
					if (_imageAttribute != null && _btnBackAttribute) {
						if (!string.IsNullOrEmpty(_strDefaultBackAttribute) && Table<GlobalTableData>.TableList != null) {
							GlobalTableData globalTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");
							if (globalTable != null) {
								_strDefaultBackAttribute = globalTable.StringNote;
							}
						}
						else {
							_strDefaultBackAttribute = "attribute_grade01";
						}

						if (_aHero.attributeInfo != null) {
							ItemTableData itemData = ItemTable.GetProperty(_aHero.attributeInfo.item_table_id);
							if (itemData != null) {
								_imageAttribute.gameObject.SetActive(true);

								_btnBackAttribute.normalSprite = itemData.IconBackID;
								// AtlasType picks between the two item atlases. The equipment
								// slots in ShowEquipItems use the same rule.
								_imageAttribute.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
								_imageAttribute.spriteName = itemData.IconID;
							}
							else {
								_imageAttribute.gameObject.SetActive(false);

								_btnBackAttribute.normalSprite = _strDefaultBackAttribute;
							}
						}
						else {
							_imageAttribute.gameObject.SetActive(false);

							_btnBackAttribute.normalSprite = _strDefaultBackAttribute;
						}
					}

					if (_teamMemberImage != null) {
						// The badge is shown only when the list panel reports this uid as one of
						// the team members.
						if (SomeoneUI.Instance._listUI.IsTeamMember(uid)) {
							_teamMemberImage.gameObject.SetActive(true);
						}
						else {
							_teamMemberImage.gameObject.SetActive(false);
						}
					}

					// Fight ratio text is the localized caption followed directly by the value.
					_heroFightRatio.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightRatio") + HeroUIDataManager.Instance.GetSomeHeroFightRatio(_aHero));
					
					ShowEquipItems(_aHero);

					ShowSkills(_heroData);

					ExpGuage();

					GetHeroModel(_heroData.DataCode);
					// Stopping by name first keeps at most one reposition pending when Setup runs
					// several times before the frame ends.
					StopCoroutine("WaitReposition");
					StartCoroutine("WaitReposition");
				}
			}
		}
	}

	/// <summary>
	/// Waits until the end of the frame, so the table lays out the title label after the text set
	/// in Setup has been applied.
	/// </summary>
	private IEnumerator WaitReposition() {
		yield return new WaitForEndOfFrame();

		_heroTitleRoot.Reposition();
	}

    /// <summary>
    /// Each of the three slots either shows its item's icon, grade stars and grade text with the
    /// button enabled, or shows an empty-slot sprite with the button disabled. A slot whose item id
    /// has no table row keeps its previous look. Stars for every slot are hidden first, so only
    /// equipped items turn theirs back on.
    /// </summary>
    private void ShowEquipItems(SomeoneInfo _aHero) {
        if (_aHero != null && _equipItems != null && ItemInven.Instance != null) {
			UnSetGradeStar();
			ItemTableData itemdata = null;

            // 악세
            if (_aHero.accessoryInfo != null) {
                itemdata = ItemTable.GetProperty(_aHero.accessoryInfo.item_table_id);
                if (itemdata != null) {
                    _equipItems[0].GetComponent<UISprite>().atlas = itemdata.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _equipItems[0].normalSprite = itemdata.IconID;
					SetGradeStar(ItemTypeEnum.kAccessory, itemdata.Grade);
					_buttonEquips[0].enabled = true;

					_labelItemGrades[0].text = _aHero.accessoryInfo.GetItemGradeToString();
                }
            }
            else {
                _equipItems[0].GetComponent<UISprite>().atlas = LinkObjects.Instance.ItemAtlas;
                _equipItems[0].normalSprite = "window_slot_acce";
				_buttonEquips[0].enabled = false;

				_labelItemGrades[0].text = string.Empty;
            }

            // 병기
            if(_aHero.weaponInfo != null)
            {
                itemdata = ItemTable.GetProperty(_aHero.weaponInfo.item_table_id);
                if (itemdata != null)
                {
                    _equipItems[1].GetComponent<UISprite>().atlas = itemdata.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _equipItems[1].normalSprite = itemdata.IconID;
					SetGradeStar(ItemTypeEnum.kWeapon, itemdata.Grade);
					_buttonEquips[1].enabled = true;

					_labelItemGrades[1].text = _aHero.weaponInfo.GetItemGradeToString();
                }
            }
            else
            {
                _equipItems[1].GetComponent<UISprite>().atlas = LinkObjects.Instance.ItemAtlas;
                _equipItems[1].normalSprite = "window_slot_weapon";
				_buttonEquips[1].enabled = false;

				_labelItemGrades[1].text = string.Empty;
            }

            // 갑주
            if(_aHero.armorInfo != null)
            {
                itemdata = ItemTable.GetProperty(_aHero.armorInfo.item_table_id);
                if (itemdata != null)
                {
                    _equipItems[2].GetComponent<UISprite>().atlas = itemdata.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _equipItems[2].normalSprite = itemdata.IconID;
					SetGradeStar(ItemTypeEnum.kArmor, itemdata.Grade);
					_buttonEquips[2].enabled = true;

					_labelItemGrades[2].text = _aHero.armorInfo.GetItemGradeToString();
				}
            }
            else
            {
                _equipItems[2].GetComponent<UISprite>().atlas = LinkObjects.Instance.ItemAtlas;
                _equipItems[2].normalSprite = "window_slot_armor";
				_buttonEquips[2].enabled = false;

				_labelItemGrades[2].text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Turns on the star table and step label for one equipment slot and shows the first grade
	/// stars. Grades of zero or below, and item types other than the three slots, change nothing.
	/// </summary>
	private void SetGradeStar(ItemTypeEnum itemType, int grade) {
		if (0 < grade) {
			if (itemType == ItemTypeEnum.kAccessory || itemType == ItemTypeEnum.kArmor || itemType == ItemTypeEnum.kWeapon) {
				if (_tableEquipGrades != null && _labelEquipStep != null && _buttonEquips != null) {
					UITable newTable = null;
					UISprite[] newSprite = null;
					UILabel newLabel = null;
					// The slot is picked by the enum value minus one, so the arrays' order must
					// follow the enum's numbering.
					if (itemType == ItemTypeEnum.kAccessory && _tableEquipGrades[((int)ItemTypeEnum.kAccessory) - 1] != null && _spriteEquipAccessoryGrade != null && _labelEquipStep[((int)ItemTypeEnum.kAccessory) - 1] != null) {
						newTable = _tableEquipGrades[((int)ItemTypeEnum.kAccessory) - 1];
						newSprite = _spriteEquipAccessoryGrade;
                        newLabel = _labelEquipStep[((int)ItemTypeEnum.kAccessory) - 1];
					}
					else if (itemType == ItemTypeEnum.kWeapon && _tableEquipGrades[((int)ItemTypeEnum.kWeapon) - 1] != null && _spriteEquipAccessoryGrade != null && _labelEquipStep[((int)ItemTypeEnum.kWeapon) - 1] != null) {
						newTable = _tableEquipGrades[((int)ItemTypeEnum.kWeapon) - 1];
						newSprite = _spriteEquipWeaponGrade;
                        newLabel = _labelEquipStep[((int)ItemTypeEnum.kWeapon) - 1];
					}
					else if (itemType == ItemTypeEnum.kArmor && _tableEquipGrades[((int)ItemTypeEnum.kArmor) - 1] != null && _spriteEquipAccessoryGrade != null && _labelEquipStep[((int)ItemTypeEnum.kArmor) - 1] != null) {
						newTable = _tableEquipGrades[((int)ItemTypeEnum.kArmor) - 1];
						newSprite = _spriteEquipAromorGrade;
                        newLabel = _labelEquipStep[((int)ItemTypeEnum.kArmor) - 1];
					}
					else {
						Debug.Log("Not support item type");
						return;
					}

					newTable.gameObject.SetActive(true);
                    newLabel.gameObject.SetActive(true);

					// When grade exceeds the number of star sprites, the table and label are shown
					// but the stars and position are left as they were.
					if (newSprite[0] != null && grade <= newSprite.Length) {
						UISprite firstStar = newSprite[0];
						float posY = newTable.gameObject.transform.localPosition.y;
						// Centers the star row by shifting it left by half its width, counting
						// each star as its width minus 2. For example, a 22-wide star with grade 3
						// gives (20 * 3) * 0.5 = 30, so x = -30.
						float posX = ((firstStar.width - 2) * grade) * 0.5f * -1f;
						newTable.transform.localPosition = new Vector3(posX, posY, 0f);

						for (int i = 0; i < newSprite.Length; i++) {
							if (i < grade) {
								newSprite[i].gameObject.SetActive(true);
							}
							else {
								newSprite[i].gameObject.SetActive(false);
							}
						}

                        newLabel.text = string.Empty;
						newTable.Reposition();
					}
				}
			}
		}
	}

	private void UnSetGradeStar() {
        // Runs only when both arrays have the same length, since one loop walks both by the same
        // index.
        if (_labelEquipStep != null && _tableEquipGrades != null && _labelEquipStep.Length == _tableEquipGrades.Length) {
            for (int i = 0; i < _labelEquipStep.Length; i++) {
                _labelEquipStep[i].gameObject.SetActive(false);
                _tableEquipGrades[i].gameObject.SetActive(false);
            }
        }
    }

	private void ShowSkills(HeroTableData heroData) {
        if (heroData != null && _skillSlots != null && SkillTable.Instance.Table != null) {
            int heroSkillCount = heroData.SkillCount;
			int skillSlotCnt = _skillSlots.Length;
            int[] skillArr = heroData.SkillID; // 스킬 초기화

			// Allocating or clearing the cache stops OnClickSkill from showing a skill of the
			// previous hero.
			if (_skillDatas == null) {
				_skillDatas = new SkillTableData[_skillSlots.Length];
			}
			else {
				System.Array.Clear(_skillDatas, 0, _skillDatas.Length);
			}

            for (int i = 0; i < skillSlotCnt; i++) {
				// Slots past the hero's SkillCount are hidden. A slot whose skill id is missing
				// from the table keeps its previous visibility and icon, but gets no tooltip data.
				if (i < heroSkillCount) {
					SkillTableData skillData = SkillTable.GetProperty(skillArr[i]);
                    if (skillData != null) {
						_skillSlots[i].gameObject.SetActive(true);
                        _skillSlots[i].spriteName = skillData.IconNO; // 아이콘 넣어줌
						_skillDatas[i] = skillData;
                    }
                    else {
						Debug.Log("Not found skill : [" + skillArr[i] + "]");
                    }
                }
                else {
					_skillSlots[i].gameObject.SetActive(false);
				}
            }
        }
    }

	/// <summary>
	/// The clicked object's name picks skill index 0 to 3. Each case shows the tooltip only when
	/// that index has both skill data and an anchor.
	/// </summary>
	public void OnClickSkill(GameObject obj) {
		if (obj != null && string.IsNullOrEmpty(obj.name) == false && _aHero != null) {
			int skillArrNum = 0;
			if (_mainCamera == null) {
				// Searched by name among the enabled cameras only while the cache is empty, then
				// reused.
				_mainCamera = System.Array.Find(Camera.allCameras, cam => cam.name == "SomeoneCamera");
			}

			if (_mainCamera != null) {
				switch (obj.name) {
					case "HeroUI_Info_Skill1_Icon":
						skillArrNum = 0;
						if (skillArrNum < _skillDatas.Length && _skillDatas[skillArrNum] != null && skillArrNum < _skillPositions.Length && _skillPositions[skillArrNum] != null && CommonUI.Instance != null) {
							// The anchor's world position is converted to screen space with this
							// camera, so the tooltip appears next to the icon.
							CommonUI.Instance.ToolTip(_skillDatas[skillArrNum].Name, _skillDatas[skillArrNum].ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillArrNum].transform.position));
						}
						break; ;
					case "HeroUI_Info_Skill2_Icon":
						skillArrNum = 1;
						if (skillArrNum < _skillDatas.Length && _skillDatas[skillArrNum] != null && skillArrNum < _skillPositions.Length && _skillPositions[skillArrNum] != null && CommonUI.Instance != null) {
							CommonUI.Instance.ToolTip(_skillDatas[skillArrNum].Name, _skillDatas[skillArrNum].ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillArrNum].transform.position));
						}
						break; ;
					case "HeroUI_Info_Skill3_Icon":
						skillArrNum = 2;
						if (skillArrNum < _skillDatas.Length && _skillDatas[skillArrNum] != null && skillArrNum < _skillPositions.Length && _skillPositions[skillArrNum] != null && CommonUI.Instance != null) {
							CommonUI.Instance.ToolTip(_skillDatas[skillArrNum].Name, _skillDatas[skillArrNum].ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillArrNum].transform.position));
						}
						break; ;
					case "HeroUI_Info_Skill4_Icon":
						skillArrNum = 3;
						if (skillArrNum < _skillDatas.Length && _skillDatas[skillArrNum] != null && skillArrNum < _skillPositions.Length && _skillPositions[skillArrNum] != null && CommonUI.Instance != null) {
							CommonUI.Instance.ToolTip(_skillDatas[skillArrNum].Name, _skillDatas[skillArrNum].ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillArrNum].transform.position));
						}
						break; ;
					default: Debug.Log("Not support name : [" + obj.name + "]"); break;
				}
			}	
		}
		else {
			Debug.Log("OnClick value is null or Object name is empty");
		}
	}

	/// <summary>
	/// Sets the experience bar and percent label from the current exp and the exp needed for the
	/// next level at this hero's grade.
	/// </summary>
	private void ExpGuage() {
		int userLv = _aHero.level;
		int userExp = _aHero.exp;

		int reqExp = 0;
		int heroGrade = _heroData.Grade;


		// At or above the maximum level, exp is treated as zero and the level is clamped to the
		// maximum. Otherwise the row for the next level is used, which holds the exp needed to
		// reach it.
		if (GlobalTable.GetProperty("MaxHeroLevel").Note <= userLv) {
			userExp = 0;
			userLv = GlobalTable.GetProperty("MaxHeroLevel").Note;
		}
		else {
			userLv += 1;
		}

		LevelTableData levelData = Table<LevelTableData>.DataList.FirstOrDefault<LevelTableData>((LevelTableData data) => { return (data.Level == userLv); });
		// Grades 1 to 7 pick the matching LevelUpEXP column. Any other grade falls back to column
		// 7 and is logged.
		switch (heroGrade) {
			case 1: reqExp = levelData.LevelUpEXP_1; break;
			case 2: reqExp = levelData.LevelUpEXP_2; break;
			case 3: reqExp = levelData.LevelUpEXP_3; break;
			case 4: reqExp = levelData.LevelUpEXP_4; break;
			case 5: reqExp = levelData.LevelUpEXP_5; break;
			case 6: reqExp = levelData.LevelUpEXP_6; break;
			case 7: reqExp = levelData.LevelUpEXP_7; break;
			default:
				reqExp = levelData.LevelUpEXP_7;
				Debug.Log("Not found require exp of grade[" + heroGrade + "]");
				break;
		}

		if (_expImage != null) {
			// The level equals the maximum only after clamping above, which gives a full bar and
			// "(MAX)".
			if (GlobalTable.GetProperty("MaxHeroLevel").Note != userLv) {
				// For example, 250 exp toward a requirement of 1000 gives a fill of 0.25 and the
				// text "(25%)".
				float heroExp = (userExp / (float)reqExp);
				_expImage.fillAmount = heroExp;
				_heroLevelPercent.text = string.Format("({0}%)", (int)(heroExp * 100));
			}
			else {
				_expImage.fillAmount = 1f;
				_heroLevelPercent.text = "(MAX)";
			}
		}
	}

	void TurnOn(UISprite button, UILabel text) {
		if (button != null && text != null) {
			button.enabled = true;
			text.enabled = true;
		}
	}

	void TurnOff(UISprite button, UILabel text) {
		if (button != null && text != null) {
			button.enabled = false;
			text.enabled = false;
		}
	}











	/// <summary>
	/// Only the exit button is handled, and it calls Hide. Other names are logged.
	/// </summary>
	public void OnClickInfo(GameObject obj) {
		if (obj != null) {
			string name = obj.name;
			if (string.IsNullOrEmpty(name) == false) {
				switch (name) {
					case "Button_HeroUI_Info_Exit": Hide(); break;
					default: Debug.Log("No Button Function : " + name); break;
				}
			}
		}
	}

	#region Hero Equipment Tooltip
	/// <summary>
	/// Each handler opens the item tooltip for the matching equipped item of the hero last passed
	/// to Setup. An empty slot does nothing.
	/// </summary>
	public void OnClickEquipAccessory() {
		if (CommonUI.Instance != null && _aHero.accessoryInfo != null) {
			CommonUI.Instance.ToolTipSomeoneHeroItem(_aHero.accessoryInfo);
		}
	}
	public void OnClickEquipWeapon() {
		if (CommonUI.Instance != null && _aHero.weaponInfo != null) {
			CommonUI.Instance.ToolTipSomeoneHeroItem(_aHero.weaponInfo);
		}
	}
	public void OnClickEquipArmor() {
		if (CommonUI.Instance != null && _aHero.armorInfo != null) {
			CommonUI.Instance.ToolTipSomeoneHeroItem(_aHero.armorInfo);
		}
	}
	public void OnClickEquipAttribute() {
		if (CommonUI.Instance != null && _aHero.attributeInfo != null) {
			CommonUI.Instance.ToolTipSomeoneHeroItem(_aHero.attributeInfo);
		}
	}
	#endregion

	#region 3d Model Hero

	/// <summary>
	/// Replaces any previous model with the character prefab found at the character path plus
	/// dataCode. An empty code or a failed load leaves no new model.
	/// </summary>
	private void GetHeroModel(string dataCode) {
		if (string.IsNullOrEmpty(dataCode) == false) {
			if (_heroModelObj != null) {//Destroy Existed Model
				DestroyModel(_heroModelObj);
			}

			string pathModel = ResourceManager.CharacterPath() + dataCode;

			GameObject modelObj = ResourceManager.Instance.RetrieveObject<GameObject>(pathModel);
			if (modelObj != null) {
				_heroModelObj = NGUITools.AddChild(_heroModelPosition, modelObj);

				UICharacter charObj = _heroModelObj.AddComponent<UICharacter>();

				// The root and all of its children are moved to the NGUI layer, so the model is
				// drawn on the same layer as this panel.
				charObj.gameObject.layer = LayerMask.NameToLayer("NGUI");
				NGUITools.SetChildLayer(charObj.transform, LayerMask.NameToLayer("NGUI"));

				charObj.SetParticleScale(200f);

				charObj.StartTweenRotation();

				// The capsule collider is removed from the model root after the model is set up.
				CapsuleCollider collider = charObj.GetComponent<CapsuleCollider>();
				if (collider != null) {
					Destroy(collider);
				}
			}
		}
	}

	public void DestroyModel(GameObject model) {
		if (model != null) {
			// DestroyImmediate removes the model at once, so the replacement GetHeroModel adds
			// right after never exists alongside it.
			NGUITools.DestroyImmediate(model);
		}
	}

	#endregion
}
