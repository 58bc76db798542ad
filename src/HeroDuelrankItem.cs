/*
 * Fills one duel ranking row from a heroDuelInfo. Rank, score and power go through localized
 * format templates, and the VIP grade is looked up in VipTable to show its name.
 */
using UnityEngine;

public class HeroDuelrankItem : MonoBehaviour 
{
    public UILabel lbl_rank;
    public UILabel lbl_vip;
    public UILabel lbl_nickname;
    public UILabel lbl_score;
    public UILabel lbl_power;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    public void setup(heroDuelInfo info)
    {
        // 순위
        lbl_rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Ming"), info.rank);

        // 유저 등급
        lbl_vip.text = VipTable.GetPropertyFromGrade(info.vip).Name;

        // 닉네임
        lbl_nickname.text = info.nickname;

        // 점수
        lbl_score.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_DivisionFraction"), info.battleScore);

        // 세력 점수
        lbl_power.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_DivisionPower"), info.power);
    }
}
