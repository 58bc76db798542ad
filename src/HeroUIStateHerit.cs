using UnityEngine;

/// <summary>
/// Inheritance state: while its panel is shown, the hero list offers only heroes that may pass
/// their growth on to the active hero.
/// </summary>
public class HeroUIStateHerit : HeroUIStateBase
{
    public static HeroUIStateHerit Instance;

    public GameObject _ui;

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
            _ui.SetActive(true);
        }

        // The list filters its heroes by the panel being active, so it is rebuilt after showing it.
        if (HeroListUI.Instance != null)
        {
            HeroListUI.Instance.UpdateSlotList();
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (_ui != null && _ui.activeSelf)
        {
            _ui.SetActive(false);
        }
    }
}
