/*
 * Drives UI effects from public methods that take one argument or none: it plays sounds, spawns
 * effect prefabs at named child bones, and fills product and account-level sprites and labels from
 * the ShopUI, AccountUI and UserInfo singletons. Other methods hide this object and open follow-up
 * popups or tutorials. The achievement-unlock path keeps state across calls: MoveToTownLobby sets
 * _isGoTownLobby and plays the first clip of _achieveUnlockAnimation, then HideAchiveUnlock
 * deactivates the object and, if the flag is set, loads the town lobby scene. OnEnable clears the
 * flag when an unlock animation is assigned.
 */
using UnityEngine;

public class AnimationEvent2 : MonoBehaviour
{
	public UISprite _productItemImage;
	public UIAtlas _shopAtlas1;
	public UIAtlas _shopAtlas2;
	public UILabel _label_Account_Level_Before;
	public UILabel _label_Account_Level_After;
	public UISprite _sprite_Bg;
	
	// Hide Upgrade : For AchieveUnlock
	public Animation _achieveUnlockAnimation;
	/// <summary>
	/// Set only by MoveToTownLobby and read by HideAchiveUnlock, so a lobby move requested once
	/// does not carry over to the next time the object is enabled.
	/// </summary>
	public bool _isGoTownLobby = false;
	
	public AnimationEvent2()
	{
	}
	void OnEnable()
	{
		if (_achieveUnlockAnimation != null)
		{
			_isGoTownLobby = false;
		}
	}
	public void PlaySound(string clipName)
	{
		SoundManager.Instance.PlaySound(clipName);
	}
	
	/// <summary>
	/// Unknown ids, where the lookup returns null, do nothing. Otherwise it plays EffectSound if
	/// one is given, loads PrefabPath, and places the instance. If the bone is found and attach is
	/// set, the instance becomes a child of the bone. In every other case it is a free instance.
	/// </summary>
	public void AddAttachEffect(EffectID id)
	{
		EffectInfo info = EffectInfoTable.GetPropertyFromEffectID(id);
		
		if (info != null)
		{
			if( !string.IsNullOrEmpty(info.EffectSound)) {
				SoundManager.Instance.PlaySound(info.EffectSound);	
			}
			
			GameObject prefabData = ResourceManager.Instance.RetrieveObject<GameObject>(info.PrefabPath);
			
			if (prefabData != null)
			{
				GameObject createPrefab = null;
				GameObject existTransform = SystemUtil.FindChild(transform, info.Bone);
				Vector3 create_prefab_position = new Vector3(0, 0, 0);
				
				if( existTransform != null )
				{
					// As a child of the bone, the effect follows the bone's later movement.
					if( info.attach ) {
						createPrefab = NGUITools.AddChild(existTransform, prefabData);
					}
					else {
						createPrefab = (GameObject)Instantiate(prefabData);
						create_prefab_position = existTransform.transform.position;
					}
				}
				else
				{
					createPrefab = (GameObject)Instantiate(prefabData);
					if( info.attach ) {
						createPrefab.transform.parent = transform.parent;
						create_prefab_position = gameObject.transform.localPosition;
					}
					else {
						create_prefab_position = gameObject.transform.position;	
					}
					// The instance has already been created at this point, so a missing bone still
					// shows the effect, only logged as an error.
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + info.Bone);
				}
				
				if( createPrefab != null )
				{
					// Non-attached instances are moved under this object's parent and placed at
					// the stored world position, which is the bone's or this object's own.
					// Rotation is copied only when the bone was found.
					if ( !info.attach )
					{
						createPrefab.transform.parent = transform.parent;
						createPrefab.transform.position = create_prefab_position;
						if( existTransform != null ) {
							createPrefab.transform.eulerAngles = existTransform.transform.eulerAngles;
						}
					}
				}
			}
			else
			{
				NativeDebug.LogError("Effect Prefab Not Found Path : " + info.PrefabPath);
			}
		}
	}
	
	/// <summary>
	/// Uses the same lookup, bone search and placement as AddAttachEffect, but plays no
	/// EffectSound.
	/// </summary>
	public void AddAttachNormalEffect(EffectID id)
	{
		EffectInfo info = EffectInfoTable.GetPropertyFromEffectID(id);
		
		if (info != null)
		{
			GameObject prefabData = ResourceManager.Instance.RetrieveObject<GameObject>(info.PrefabPath);
			
			if (prefabData != null)
			{
				GameObject createPrefab = null;
				GameObject existTransform = SystemUtil.FindChild(transform, info.Bone);
				Vector3 create_prefab_position = new Vector3(0, 0, 0);
				
				if( existTransform != null )
				{
					if( info.attach ) {
						createPrefab = NGUITools.AddChild(existTransform, prefabData);
					}
					else {
						createPrefab = (GameObject)Instantiate(prefabData);
						create_prefab_position = existTransform.transform.position;
					}
				}
				else
				{
					createPrefab = (GameObject)Instantiate(prefabData);
					if( info.attach ) {
						createPrefab.transform.parent = transform.parent;
						create_prefab_position = gameObject.transform.localPosition;
					}
					else {
						create_prefab_position = gameObject.transform.position;	
					}
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + info.Bone);
				}
				
				if( createPrefab != null )
				{
					if ( !info.attach )
					{
						createPrefab.transform.parent = transform.parent;
						createPrefab.transform.position = create_prefab_position;
						if( existTransform != null ) {
							createPrefab.transform.eulerAngles = existTransform.transform.eulerAngles;
						}
					}
				}
			}
			else
			{
				NativeDebug.LogError("Effect Prefab Not Found Path : " + info.PrefabPath);
			}
		}
	}
	
	/// <summary>
	/// Hides the background, asks AccountUI to show the level-up popup, and then deactivates this
	/// object, ending its own effect.
	/// </summary>
	public void EndEffect()
	{
		if(_sprite_Bg != null) {
			_sprite_Bg.gameObject.SetActive(false);
		}
		
		AccountUI.Instance.ViewAccountLevelUpPopup();
		
		gameObject.SetActive(false);
	}
	
	public void SetProductItemImage()
	{
		if(_productItemImage)
		{
			// DrawUI의 UICamera가 켜져있으면 atlas1을 사용.
			if(DrawUI.Instance != null && DrawUI.Instance.isShow)
			{
				_productItemImage.atlas = _shopAtlas1;
			}
			else if( ShopUI.Instance._toggles[ 3 ].value || ShopUI.Instance._toggles[ 4 ].value || ShopUI.Instance._toggles[ 6 ].value)
			{
				_productItemImage.atlas = _shopAtlas2;
			}
			else
			{
				_productItemImage.atlas = _shopAtlas1;
			}
			
			_productItemImage.spriteName = ShopUI.Instance._activeProductData.SellItemIcon;
			
			// Because && binds tighter than ||, this reads as (gold and ID > 2003) or (RMB and ID
			// > 3003). For example, gold product 2005 takes the icon of slot 2, while gold product
			// 2003 keeps its own icon.
			if(ShopUI.Instance.State == ShopUI.LocalState.kGold &&  ShopUI.Instance._activeProductData.ID > 2003 || 
				ShopUI.Instance.State == ShopUI.LocalState.kRMB && ShopUI.Instance._activeProductData.ID > 3003)
			{
				_productItemImage.spriteName = ShopUI.Instance._slotDataList[2].SellItemIcon;
			}
		}
		else
		{
			Debug.Log("_accountIcon Null!!");
		}
	}
	
	/// <summary>
	/// Shows the background and fills the icon and the before/after level labels. EndEffect hides
	/// that background again.
	/// </summary>
	public void SetAccountLevelImage()
	{
		if(_sprite_Bg != null) {
			_sprite_Bg.gameObject.SetActive(true);
		}
		
		if(_productItemImage) {
			_productItemImage.spriteName = UserInfo.Instance.getAccountLevelIconName();
		}
		if(_label_Account_Level_Before) {
			_label_Account_Level_Before.text = AccountUI.Instance._advBeforeLevel.ToString();
		}
		if(_label_Account_Level_After) {
			_label_Account_Level_After.text = AccountUI.Instance._advAfterLevel.ToString();
		}
	}
	
	/// <summary>
	/// Clears all three lock-animation flags on MessageBoxUI. Next it may hide this object, and
	/// then it may start a tutorial, trying PvpModeUI before TownLobbyUI.
	/// </summary>
	public void PrcLockOpen()
	{
		if(MessageBoxUI.Instance != null) {
			MessageBoxUI.Instance._isLockAniPlayPvp = false;
			MessageBoxUI.Instance._isLockAniPlayTown = false;
			MessageBoxUI.Instance._isLockAniPlayShop = false;
		}

        // The deactivation does not return early, so the tutorial check below still runs.
        if (TownBattleModeUI.Instance.gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);   
        }

		// A tutorial starts only when one is active and not already playing.
		if(TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && TutorialUI.Instance.IsPlaying == false) {
			if( PvpModeUI.Instance.gameObject.activeInHierarchy == true)
			{
				TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kPvpModeUI, gameObject);
			}
			else if( TownLobbyUI.Instance.gameObject.activeInHierarchy == true)
			{
				TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kTownLobbyUI, gameObject);
			}
		}
	}	
	
	public void HideAchiveUnlock()
	{
		gameObject.SetActive(false);
		if(_isGoTownLobby) {
			WaitMoveToTownLobby();
		}
	}
	
	public void CloseAchieveUnlock()
	{
		if(_achieveUnlockAnimation != null)
		{
			// The break means only the first state's clip is played. An animation with no states
			// plays nothing.
			foreach (AnimationState state in _achieveUnlockAnimation)
            {
				_achieveUnlockAnimation.Play(state.clip.name);
                break;
            }
		}
	}
	public void MoveToTownLobby()
	{
		// Hide Upgrade : 영입했을때 타운로비로 이동.
		_isGoTownLobby = true;
		CloseAchieveUnlock();
	}
	
	/// <summary>
	/// Acts only when TopInfoUI exists and is not already in the town lobby state. If TopInfoUI is
	/// null, nothing happens. Otherwise it hides each lobby UI that is active and then loads the
	/// "town_main" scene.
	/// </summary>
	private void WaitMoveToTownLobby()
	{	
		if(TopInfoUI.Instance != null && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby)
		{
			if(QuestLobbyUI.Instance != null && QuestLobbyUI.Instance.gameObject.activeSelf) {
				QuestLobbyUI.Instance.Hide();
			}
			if(TownBattleLobbyUI.Instance != null && TownBattleLobbyUI.Instance.gameObject.activeSelf) {
				TownBattleLobbyUI.Instance.Hide();
			}
			if(HeroUIManager.Instance != null && HeroUIManager.Instance.gameObject.activeSelf)
			{
				HeroUIManager.Instance.Hide();
			}
			if(TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
			{
				TownLobbyUI.Instance.Hide();
			}

			LoadingUI.Instance.LoadSecene("town_main", LoadingUI.LoadingUIState.kTownLobby, string.Empty);
		}
	}
	
	
	// ============ PvpTeamBattleUI
	public void PvpTeamBattleUI_ShowPotionList()
	{
		if(PvpTeamBattleUI.Instance != null) {
			PvpTeamBattleUI.Instance.ShowBuffToolTip();
		}
	}
	
	public void PvpTeamBattleUI_HidePotionList()
	{
		if(PvpTeamBattleUI.Instance != null) {
			PvpTeamBattleUI.Instance.HideBuffToolTip();
		}
	}

    public void PlayTutorialUIHeroAppear()
    {
		if(TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && TutorialUI.Instance.IsPlaying == false) {
			TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kHeroAppearEnd, gameObject);
		}
    }

    /// <summary>
    /// Shows the subtitle and the second boss. HideInvasionBoss1 separately hides the first boss.
    /// </summary>
    public void ShowInvasionBossIdle()
    {
        AdvQuestInvasionBossUI.Instance.subTitle.SetActive(true);
        AdvQuestInvasionBossUI.Instance.boss2.SetActive(true);
    }

    public void HideInvasionBoss1()
    {
        AdvQuestInvasionBossUI.Instance.boss1.SetActive(false);
    }
}
