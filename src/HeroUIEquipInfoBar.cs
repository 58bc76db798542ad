/*
 * Equipment info bar panel: showing it runs the base show logic and then calls SwitchStage(1). Its
 * back button moves the shared equipment screen from the upgrade state to the info state, and does
 * nothing in any other state.
 */
using UnityEngine;

public class HeroUIEquipInfoBar : HeroUIEquipBase {
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    #region ShowHide
    public override void Show() {
        base.Show();
        SwitchStage(1);
    }

    public override void Hide() {
        base.Hide();
    }
    #endregion

    public void OnClickBack() {
        if (HeroUIEquip.Instance != null) {
            HeroUIConst.EquipStateType stateType = HeroUIEquip.Instance.ActiveStateType;
            switch (stateType) {
                case HeroUIConst.EquipStateType.kStateUp:
                    HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateInfo);
                    break;
            }

        }
    }
}
