/*
 * Shows a fight label activity as plain text: SetActivityInfo copies name to the title, reward to
 * NoticeLabel and notice to LabelText, and ignores the id, state and sender flag.
 */
using UnityEngine;
using System.Collections;

public class ActivityUIFightLabel : ActivityUIBase
{
    public UILabel LabelText;

    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.FightLabel;
    }

    public override void  SetActivityInfo(string name, string reward, string notice, int activityid, int state, int issender)
    {
        TitileLabel.text = name;
        NoticeLabel.text = reward;
        LabelText.text = notice;
    }

    public override void Localization()
    {
        base.Localization();
    }

    public override IEnumerator SortReward()
    {
        
        yield return new WaitForEndOfFrame();
    }

}
