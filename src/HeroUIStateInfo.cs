using UnityEngine;

/// <summary>
/// Hero detail state: shows HeroUIInfo for the active hero and hides it again.
/// </summary>
public class HeroUIStateInfo : HeroUIStateBase
{
    public static HeroUIStateInfo Instance;

    public HeroUIInfo _ui;

    void Awake()
    {
        // Keeps a single instance; any later copy destroys its own object.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        if (_ui != null)
        {
            _ui.Show();
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (_ui != null)
        {
            _ui.Hide();
        }
    }
}
