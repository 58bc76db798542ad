/*
 * Shows a boss-appearance banner with a message, name and icon, and hides it when its "appear"
 * clip ends. The first instance registers as Instance and hides itself. Show reactivates the
 * banner and replays the clip. Update then hides it once the clip is no longer playing.
 */
using UnityEngine;

public class BossAppearUI : MonoBehaviour
{
    public static BossAppearUI Instance = null;

    public Animation _ani = null;
    public UILabel _label_BossString = null;
    public UILabel _label_BossName = null;
    public UISprite _sprite_Icon = null;
    public GameObject _bossStringObj = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Hide();
        }
    }

    void Update()
    {
        if (_ani != null)
        {
            // Update only runs while active, so this hides the banner the first frame after the
            // clip stops.
            if (!_ani.IsPlaying("appear"))
            {
                Hide();
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (_ani != null)
        {
            _ani.Play("appear");
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetBossString(string bossString)
    {
        _label_BossString.text = bossString;
        // An empty string hides the message container, while any text shows it.
        _bossStringObj.SetActive(bossString.Length > 0);
    }

    public void SetBossName(string bossName)
    {

        _label_BossName.text = bossName;
    }

    public void SetBossIcon(string iconName)
    {
        _sprite_Icon.spriteName = iconName;
    }
}
