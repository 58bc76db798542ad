using UnityEngine;

/// <summary>
/// Entry state of the hero screen; showing it shows its panel (HeroUIBegin).
/// </summary>
public class HeroUIStateBegin : HeroUIStateBase
{
    public HeroUIBegin _ui;

    public override void Show()
    {
        base.Show();
        if (_ui != null)
        {
            _ui.gameObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (_ui != null)
        {
            _ui.gameObject.SetActive(false);
        }
    }
}
