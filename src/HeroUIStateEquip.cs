using UnityEngine;

/// <summary>
/// Equipment state: shows the equipment screen (HeroUIEquip), which asks for the item inventory
/// before it opens its info state, and hides it again.
/// </summary>
public class HeroUIStateEquip : HeroUIStateBase
{
    public HeroUIEquip _ui;

    public override void Show()
    {
        base.Show();
        if (_ui != null)
        {
            _ui.gameObject.SetActive(true);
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
