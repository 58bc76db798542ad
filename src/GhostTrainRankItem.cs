/*
 * One row of the ranking list, filled by Setup from a GhostTrainInfo entry: rank, VIP grade name,
 * name, power, total stars and the icon of the entry's hero.
 */
using UnityEngine;

public class GhostTrainRankItem : MonoBehaviour
{
    public UILabel lbl_rank;
    public UILabel lbl_vip;
    public UILabel lbl_name;
    public UILabel lbl_power;
    public UILabel lbl_star;

    public UILabel staticLabel_star;
    public UISprite heroIcon;
    public UISprite RankIcon;

    public UILabel lbl_powertitle;

	void Start ()
    {
        // The fixed star caption is set once, when Unity calls Start.
        staticLabel_star.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Star");
	}
	
	
	void Update ()
    {
	
	}

    public void Setup(GhostTrainInfo info)
    {
        
        lbl_rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Ranking"),info.rank);
        lbl_vip.text = VipTable.GetPropertyFromGrade(info.vip).Name;
        lbl_name.text = info.name;
        lbl_powertitle.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Power");
        lbl_power.text = info.power.ToString();
        lbl_star.text = string.Format("{0}", info.totalStars);

        heroIcon.spriteName = HeroTable.GetProperty(info.rep_chr_table_id).IconID;
        SetupRankIcon(info.rank);
    }

    /// <summary>
    /// Ranks 1 to 3 get a medal sprite. Any other rank clears the sprite and moves the rank label
    /// to x -247.
    /// </summary>
    public void SetupRankIcon(int rank)
    {
        if (rank == 1)
        {
            RankIcon.spriteName = "Window_icon_the first";
        }
        else if (rank == 2)
        {
            RankIcon.spriteName = "Window_icon_second";
        }
        else if (rank == 3)
        {
            RankIcon.spriteName = "Window_icon_third";
        }
        else
        {
            RankIcon.spriteName = string.Empty;
            
            lbl_rank.transform.localPosition = new Vector3(-247, 0, 0);
        }
    }
}
