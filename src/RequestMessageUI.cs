/*
 * Singleton popup that shows a request message's text on a background sprite. The sprite is sized
 * to the label plus 10 units in each direction and placed at the message's vertical Position.
 */
using UnityEngine;

public class RequestMessageUI : MonoBehaviour
{
	public static RequestMessageUI Instance;

	public UILabel _label_Text;

	public UISprite _sprite_BG;

	void Awake()
	{
		Instance = this;
		Hide();
	}

	public void Show(RequestMessageTableData reqMsg)
	{
		gameObject.SetActive(true);
		_label_Text.text = reqMsg.Text;
		_sprite_BG.width = _label_Text.width + 10;
		_sprite_BG.height = _label_Text.height + 10;
		_sprite_BG.gameObject.transform.localPosition = new Vector3(0, reqMsg.Position, 0);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
