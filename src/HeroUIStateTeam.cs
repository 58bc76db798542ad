using UnityEngine;

/// <summary>
/// Team state shared by the adventure, challenge, arena and guild screens: shows the team panel
/// (HeroUITeam) for the team being edited and hides it again.
/// </summary>
public class HeroUIStateTeam : HeroUIStateBase
{
    public static HeroUIStateTeam Instance;

    public HeroUITeam _ui;

    void Awake()
    {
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
            _ui.gameObject.SetActive(true);
            _ui.Setup();
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (_ui != null && _ui.gameObject.activeSelf)
        {
            _ui.gameObject.SetActive(false);
        }
    }
}
