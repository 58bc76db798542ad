/*
 * Plays an "appear" clip when shown and hides itself on the first frame after the clip stops
 * playing. The first instance becomes the singleton and starts hidden.
 */
using UnityEngine;

public class AdvQuestClearPanel : MonoBehaviour
{
    public static AdvQuestClearPanel Instance;
    public Animation _ani;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            this.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (this._ani != null)
        {
            if(this._ani.IsPlaying("appear") == false)
            {
                this.Hide();
            }
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        this._ani.Play("appear");
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
