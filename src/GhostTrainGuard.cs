/*
 * Shows the guard card for a selected layer and handles its attack button. Setup loads the monster
 * table file for that layer's guard before reading its icon and name. It also keeps the layer
 * number, so OnClickAttack can compare it with the player's current layer.
 */
using UnityEngine;

public class GhostTrainGuard : MonoBehaviour
{
    public UISprite heroIcon;
    public UILabel lbl_name;
    public UILabel lbl_power;

    private int layerNum = -1;
    
	void Start ()
    {
       
	}
	
	
	void Update ()
    {
	
	}

    public void Setup(int num)
    {
        layerNum = num;
        int tableID = Table<HeroPagodaTableData>.GetProperty(num).GuardID;

        // The file is loaded per guard ID before the GetProperty call below, which reads from it.
        MonsterTable.Instance.ReadFile("MonsterTable_" + tableID);

        MonsterTableData gData = MonsterTable.GetProperty(Table<HeroPagodaTableData>.GetProperty(num).GuardID);
        heroIcon.spriteName = gData.IconID;
        lbl_name.text = gData.Name;
        lbl_power.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Power"), Table<HeroPagodaTableData>.GetProperty(num).FightNumber);
    }

    public void OnClickAttack()
    {
        // Once every layer is cleared, attacking is refused whatever layer is chosen.
        if (GhostTrainUIManager.Instance.CurInfo.hasCompleteALl == true)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_AttackError2"));
        }
        else
        {
            if (layerNum == GhostTrainUIManager.Instance.CurLayerNum)
            {
                // Counts the filled slots in the selected party, where a slot value of 0 means
                // empty; a battle needs at least three heroes.
                int inven = HeroInven.Instance.HeroInvenData.selectPartyNumber;
                int heroCount = 0;
                for (int i = 0; i < HeroInven.Instance.HeroInvenData.party[inven].Length; i++)
                {
                    if (HeroInven.Instance.HeroInvenData.party[inven][i] != 0)
                    {
                        heroCount++;
                    }
                }

                if (heroCount < 3)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_TeamError"));
                }
                else
                {
                    GhostTrainUIManager.Instance.GotoBattleScene();
                }
            }
            else if (layerNum > GhostTrainUIManager.Instance.CurLayerNum)
            {
                // A layer above the current one has not been reached yet. A layer below it gets
                // the same message as the all-cleared case.
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_AttackError1"));
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_AttackError2"));
            }
        }
    }
}
