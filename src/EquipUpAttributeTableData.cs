/*
 * One upgrade level with twenty option slots, each holding an option type, a rate and a flat
 * bonus.
 */
using UnityEngine;

public class EquipUpAttributeTableData : TableInfo 
{

    public int nEquipUpLevel;

    public OptionTypeEnum[] eOptionType = new OptionTypeEnum[20];
    public float[] nOptionRate = new float[20];
    public float[] nOptionPlus = new float[20];


	public EquipUpAttributeTableData () {
	}

	public override void ReadInfo( TextDataTable table, int index )
	{
		nEquipUpLevel= table.GetInt( index, "EquipUpGrade" );;

        // Slot i reads the columns numbered i + 1, so i = 0 reads OptionType1, UpRate1 and
        // UpPlus1; the sheet needs all sixty columns.
        for (int i = 0; i < 20; i++)
        {
            eOptionType[i] = (OptionTypeEnum)table.GetInt(index, "OptionType" + (i + 1));
            nOptionRate[i] = table.GetFloat(index, "UpRate" + (i + 1));
            nOptionPlus[i] = table.GetFloat(index, "UpPlus" + (i + 1));
        }
	}
}
