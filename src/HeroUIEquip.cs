/*
 * Runs the hero equipment screen as a singleton with one visible main state and any number of sub
 * states. Show maps the serialized state arrays into enum-keyed dictionaries, hides every state
 * and several other hero panels, then starts a coroutine that requests the item inventory and
 * waits for it before opening the info state. SwitchState swaps main states, while TurnOnSubState,
 * TurnOffSubState and ClearSubStates toggle sub states on their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class HeroUIEquip : MonoBehaviour 
{
	public static HeroUIEquip Instance;
	
	private HeroUIEquipBase _activeState;
	private ItemInfo _activeItem;
	
	public HeroUIEquipBase[] heroUIEquipStates;
	public HeroUIEquipBase[] heroUIEquipSubStates;	// ** Sub states

	/// <summary>
	/// Array index i maps to enum value i + 1, so index 0 of heroUIEquipStates is keyed by value 1
	/// and no entry is ever keyed by 0.
	/// </summary>
	private Dictionary<HeroUIConst.EquipStateType, HeroUIEquipBase> _stateDic = new Dictionary<HeroUIConst.EquipStateType, HeroUIEquipBase>();
	private Dictionary<HeroUIConst.EquipStateSubType, HeroUIEquipBase> _stateSubDic = new Dictionary<HeroUIConst.EquipStateSubType, HeroUIEquipBase>();
	
	private void Awake()
	{
	    if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
		
		Hide();
	}

    /// <summary>
    /// Runs on every Show, so the ContainsKey checks keep repeat calls from throwing on duplicate
    /// keys. A null array entry logs and returns at once, leaving later entries unmapped and
    /// skipping both the sub states and the hiding of the other panels.
    /// </summary>
    private void InitStates()
	{
		for (int i = 0; i < this.heroUIEquipStates.Length; i++)
		{
			if (this.heroUIEquipStates[i] != null) {
                if (!_stateDic.ContainsKey((HeroUIConst.EquipStateType)(i + 1))) {
                    _stateDic.Add((HeroUIConst.EquipStateType)(i + 1), this.heroUIEquipStates[i]);
                }
                if (heroUIEquipStates[i].gameObject.activeSelf) {
					heroUIEquipStates[i].gameObject.SetActive (false);
				}
			} else {
				Debug.Log (string.Format ("Equip state is null [{0}]", i));
				return;
			}
		}
		
		for (int j = 0; j < this.heroUIEquipSubStates.Length; j++) {
			if (this.heroUIEquipSubStates [j] != null) {
                if (!_stateSubDic.ContainsKey((HeroUIConst.EquipStateSubType)(j + 1))) {
                    _stateSubDic.Add((HeroUIConst.EquipStateSubType)(j + 1), this.heroUIEquipSubStates[j]);
                }
                if (heroUIEquipSubStates[j].gameObject.activeSelf) {
					heroUIEquipSubStates[j].gameObject.SetActive (false);
				}
			} else {
				Debug.Log (string.Format ("Equip sub state is null [{0}]", j));
				return;
			}
		}

		// Any of these other hero panels that is currently visible is hidden before an equipment
		// state is shown.
		if (HeroUIStateAdv.Instance != null && HeroUIStateAdv.Instance.gameObject.activeSelf) {
			HeroUIStateAdv.Instance.Hide();
		}

		if (HeroUIStatePvpTeam.Instance != null && HeroUIStatePvpTeam.Instance.gameObject.activeSelf) {
			HeroUIStatePvpTeam.Instance.Hide();
		}

		if (HeroUIStatePvpArena.Instance != null && HeroUIStatePvpArena.Instance.gameObject.activeSelf) {
			HeroUIStatePvpArena.Instance.Hide();
		}

		if (HeroUIStateTownBattle.Instance != null && HeroUIStateTownBattle.Instance.gameObject.activeSelf) {
			HeroUIStateTownBattle.Instance.Hide();
		}

		if (HeroUIStateTeam.Instance != null && HeroUIStateTeam.Instance.gameObject.activeSelf) {
			HeroUIStateTeam.Instance.Hide();
		}
    }

    public void ClearSubStates()
    {
        if(_stateSubDic != null && _stateSubDic.Count>0)
        {
            // Looks up keys 1 through Count, which matches how InitStates fills the dictionary in
            // order and stops at the first null, so the keys run without gaps from 1.
            for (int i = 0; i < _stateSubDic.Count; i++)
            {
                _stateSubDic[(HeroUIConst.EquipStateSubType)(i + 1)].gameObject.SetActive(false);
            }
        }
    }

    public void Show()
	{
		if (HeroUIManager.Instance != null && ItemInven.Instance != null)
		{
            this.InitStates();

            // Stopping by name first keeps a second Show from running two polling loops at once.
            this.StopCoroutine("SendPacket");
            this.StartCoroutine("SendPacket");
		}
		else
		{
			Debug.Log("Not Found HeroUIManager or ItemInven");
	        // This call uses HeroUIManager.Instance only when it is present, since either
	        // instance may be missing here.
	        if (HeroUIManager.Instance != null)
	            HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateTeam);
	    }
    }
	
	public void Hide()
	{
		if (HeroUIManager.Instance != null && gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
    }
	
	IEnumerator SendPacket()
	{
		// ---------------------------------------------------------------------------------------
		// Check connected state and Send request packets
		// ---------------------------------------------------------------------------------------
		if( ClientSocket.Instance.IsClientSocketStateInGame() )
		{
			// In game, the inventory request is sent and IsUpdate is polled every 0.05 seconds, so
			// the info state opens only after the inventory has updated.
			ItemInven ii = ItemInven.Instance;
			ii.Send_C2S_Item_Inven(true);
			while (!ii.IsUpdate)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
		else
		{
			Debug.Log("There is NO Instance of UserDataManager or Before Login.");
			
			// Without an in-game connection the screen is hidden, the town lobby is loaded and the
			// localized CantConnect message box is pushed.
			Hide ();
			TownInfo.Instance.LoadTownLobby();
			
			string message = InGameSystemMessage.GetPropertyFromLanguage("CantConnect");
			MessageBoxUI.Instance.PushMessageBox(message);
			
			yield return false;
		}
		
		// ---------------------------------------------------------------------------------------
		// When all informations be updated, show InfoState
		// ---------------------------------------------------------------------------------------
		HeroUIStateInfo.Instance.Hide();
		SwitchState(HeroUIConst.EquipStateType.kStateInfo);
	}
	
	public void SwitchState(HeroUIConst.EquipStateType newStateType)
	{
		// The indexer throws for a type that was never mapped, so InitStates must already have
		// added this entry.
		HeroUIEquipBase newState = _stateDic[newStateType];

        if (newStateType != 0)
        {
            // The previous state is hidden only while it is visible and differs from the target,
            // so switching to the state that is already active just calls Show on it again.
            if (_activeState != null && _activeState.gameObject.activeSelf && _activeState != newState)
            {
				HeroUIEquipBase oldState = _activeState;
				// For Up, Mix and Inlay the active state already points at the new state while the
				// old state's Hide runs, so code reached from that Hide sees the new state as
				// active.
				if (newStateType == HeroUIConst.EquipStateType.kStateUp || newStateType == HeroUIConst.EquipStateType.kStateMix || newStateType == HeroUIConst.EquipStateType.kStateInlay)
				{
					_activeState = newState;
				}
				oldState.Hide();
            }

			_activeState = newState;
			_activeState.Show();
        }
        else
        {
            Debug.Log("Can't switch state of unknown");
            return;
        }
    }
	
	public void TurnOnSubState(HeroUIConst.EquipStateSubType subStateType)
	{
		if (subStateType != 0)
		{
			HeroUIEquipBase newSubState = _stateSubDic[subStateType];
			// Show runs only on an inactive sub state, and TurnOffSubState calls Hide only on an
			// active one, so repeat calls do nothing.
			if (newSubState != null && !newSubState.gameObject.activeSelf)
			    newSubState.Show();
		}
		else
		{
			Debug.Log("Can't switch state of unknown");
			return;
		}
	}
	
	public void TurnOffSubState(HeroUIConst.EquipStateSubType subStateType)
	{
		if (subStateType != 0)
		{
			HeroUIEquipBase newSubState = _stateSubDic[subStateType];
			if (newSubState != null && newSubState.gameObject.activeSelf)
				newSubState.Hide();
		}
		else
		{
			Debug.Log("Can't switch state of unknown");
			return;
		}
	}
	
	public ItemInfo ActiveItem { get{ return _activeItem; } set{ _activeItem = value; } }
	public HeroUIEquipBase activeState { get{ return _activeState; } }
	
	public HeroUIConst.EquipStateType ActiveStateType
	{
		get
		{
			// Reverse lookup by value; when no entry matches, for example before any switch,
			// FirstOrDefault returns a default pair whose Key is 0.
			return _stateDic.FirstOrDefault(aValue => aValue.Value == _activeState).Key;
		}
	}
}
