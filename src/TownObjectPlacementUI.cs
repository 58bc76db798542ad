using UnityEngine;

/// <summary>
/// Moves the production buildings around the town. A tab picks the building type (kTree to kForge)
/// and marks it; tapping a building's place moves the picked one there, swapping the two. Saving sends
/// the whole layout and goes back to the lobby.
/// </summary>
public class TownObjectPlacementUI : MonoBehaviour
{
	public static TownObjectPlacementUI Instance;

	/// <summary>
	/// One tab per movable building type, in type order.
	/// </summary>
	public UIToggle[] _typeToggles;
	/// <summary>
	/// One arrow per town place index.
	/// </summary>
	public UISprite[] _arrows;
	public Color _selectedArrowColor = Color.green;

	int _selectedIdx;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		if (_typeToggles.Length > 0)
		{
			_typeToggles[0].value = true;
		}
		Select(0);
	}

	public void OnTypeChanged()
	{
		for (int i = 0; i < _typeToggles.Length; ++i)
		{
			if (_typeToggles[i] == UIToggle.current && _typeToggles[i].value)
			{
				Select(i);
				break;
			}
		}
	}

	void Select(int idx)
	{
		_selectedIdx = idx;
		TownLobbyUI.Instance.UpdatePlacementEffect(idx);
	}

	/// <summary>
	/// Marks the arrow over the picked building's place.
	/// </summary>
	public void SetArrowColor(int placeIndex)
	{
		for (int i = 0; i < _arrows.Length; ++i)
		{
			_arrows[i].color = i == placeIndex ? _selectedArrowColor : Color.white;
		}
	}

	/// <summary>
	/// Moves the picked building to the tapped place.
	/// </summary>
	public void ChangePosition(int placeIndex)
	{
		TownLobbyUI.Instance.ChangeTownObjectPlacement(_selectedIdx + 1, placeIndex);
		TownLobbyUI.Instance.UpdatePlacementArrowEffect(_selectedIdx);
	}

	public void OnClickSave()
	{
		TownLobbyUI.Instance.SendSaveTownPlacement();
		Hide();
	}

	/// <summary>
	/// Clears the marks and gives the lobby back.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		TownLobbyUI.Instance.UpdatePlacementEffect(-1);
		TownLobbyUI.Instance.TownLobbyUIObjectShow();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
	}
}
