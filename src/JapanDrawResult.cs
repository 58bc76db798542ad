using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Results of a lucky-box draw: one card per prize of the last draw_draw reply. Closing it goes
/// back to the draw screen, which asks for the pools again.
/// </summary>
public class JapanDrawResult : MonoBehaviour
{
	public static JapanDrawResult Instance;

	public UIGrid _grid;
	public GameObject _cardPrefab;

	private List<ResultCard> _cards = new List<ResultCard>();

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;

		// Shown only after a draw.
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);

		BoxInfo[] prizes = JapanDrawUI.Instance.boxInfo;
		int count = (prizes != null) ? prizes.Length : 0;

		// Cards are pooled: new ones only when the pool is too small, surplus ones hidden.
		for (int i = _cards.Count; i < count; i++)
		{
			_cards.Add(NGUITools.AddChild(_grid.gameObject, _cardPrefab).GetComponent<ResultCard>());
		}

		for (int i = 0; i < _cards.Count; i++)
		{
			if (i < count)
			{
				_cards[i].gameObject.SetActive(true);
				if (prizes[i].type == 0)
				{
					_cards[i].SetupHero(prizes[i].itemId, prizes[i].itemNum);
				}
				else
				{
					_cards[i].SetupItem(prizes[i].itemId, prizes[i].itemNum);
				}
			}
			else
			{
				_cards[i].gameObject.SetActive(false);
			}
		}

		_grid.Reposition();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickOk()
	{
		Hide();

		// The gem and key balances changed with the draw.
		UserInfo.Instance.SendUserInfo(false);
		TopInfoUI.Instance.Show();
		JapanDrawUI.Instance.Show();
	}
}
