/*
 * Labels one area tab, and on OnClickChange shows its selection border while the toggle is on or
 * its plain sprite while it is off.
 */
using UnityEngine;

public class Area : MonoBehaviour {

    public UILabel lable;
    public UISprite disSprite;
    public UISprite selectboundary;
    public UIToggle toggle;

    public void Refresh(string Area)
    {
        lable.text = Area;
    }

    public void OnClickChange()
    {
        if (toggle.value)
        {
            disSprite.gameObject.SetActive(false);
            selectboundary.gameObject.SetActive(true);
        }
        else
        { 
            disSprite.gameObject.SetActive(true);
            selectboundary.gameObject.SetActive(false);
        }

    }
}
