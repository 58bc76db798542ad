/*
 * Hands control back to the dice game after a round: sets CanClick, shows both arrows, enables
 * both option buttons and shows every dice sprite again.
 */
using UnityEngine;

public class PlayResult : MonoBehaviour
{

    public void ResultEnd()
    {
        GuessUI.Instance.CanClick = true;
        GuessUI.Instance.ObjArrow[0].SetActive(true);
        GuessUI.Instance.ObjArrow[1].SetActive(true);
        GuessUI.Instance.Buttons[0].enabled = true;
        GuessUI.Instance.Buttons[1].enabled = true;
        for (int i = 0; i < GuessUI.Instance.SpriteDice.Length; i++)
        {
            GuessUI.Instance.SpriteDice[i].gameObject.SetActive(true);
        }
    }
}
