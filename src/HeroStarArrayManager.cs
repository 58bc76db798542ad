/*
 * Computes the star array state of the player's heroes. GetStarArrayList totals grade, enchant and
 * level and counts heroes per type over the selected party and the heroes placed on town objects.
 * It then maps each total to the highest StarArrayTableData row that total reaches. The totals
 * stay on the lazily created singleton until the next call, and the UI reads them afterwards
 * through StarSum and the typeHeroSum fields.
 */
using UnityEngine;
using System;

public class HeroStarArrayManager
{	

	/// <summary>
	/// Index 0 holds the grade total, 1 the enchant total, 2 the level total, and 3 the count of
	/// heroes whose MinMaxEvolution ends in 6. StarSum returns this array itself.
	/// </summary>
	private int[] _starSum = new int[4];
	
	private const int kMaxTownObjectHero = 2;

    public int typeHeroSum1;
    public int typeHeroSum2;
    public int typeHeroSum3;

    private static HeroStarArrayManager _instance;

    public static HeroStarArrayManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HeroStarArrayManager();
            }
            return _instance;
        }
    }

    public int[] StarSum
    {
        get
        {
            return _starSum;
        }
    }

    /// <summary>
    /// Calls GetStarArrayList, so fetching the rows also recomputes every total.
    /// </summary>
    public StarArrayTableData[] GetStarArrayTable()
    {
        int[] iARListID = GetStarArrayList();

        StarArrayTableData[] starArrayTables = new StarArrayTableData[5];
        for (int i = 0; i < iARListID.Length; ++i)
        {
            starArrayTables[i] = Table<StarArrayTableData>.GetProperty(iARListID[i]);
        }

        return starArrayTables;
    }

	/// <summary>
	/// Clears all totals first, so each call recounts from scratch.
	/// </summary>
	public int[] GetStarArrayList()
	{
		for(int i = 0;i < _starSum.Length;i++)
		{
			_starSum[i] = 0;
		}
        typeHeroSum1 = 0;
        typeHeroSum2 = 0;
        typeHeroSum3 = 0;

        int[] starArrayList = new int[5];
        bool[] isActivatedArray = new bool[4];

        // Zero entries are empty party slots.
        int[] party = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber];
        for (int i = 0; i < party.Length; ++ i)
        {
			if(party[i] != 0)
			{
	            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(party[i]);
	            if (heroInfo != null)
	            {
			setStarArrayInfo(heroInfo);
	            }
			}
        }
        // Checks town object types from kTree up to 5, with two places each, and skips a type
        // whose array is null.
        for (TownObjectTypeEnum type = TownObjectTypeEnum.kTree; (int)type < 6; type++)
        {
            int[] id_arr = HeroInven.Instance.GetPlaceHerosFromTownObjectType(type);
            for (int i = 0; i < kMaxTownObjectHero; i++)
            {
                if (id_arr != null && id_arr[i] != 0)
                {
                    HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(id_arr[i]);
                    if (heroInfo != null)
                    {
                        setStarArrayInfo(heroInfo);
                    }
                }
            }
        }

        // For each total, starts from the first DataList row of type i+1 whose StarOption1
        // threshold the total meets, then steps through consecutive IDs. Example with rows 1001,
        // 1002 and 1003 at 10, 20 and 30 and a total of 25: the walk passes 1001 and 1002, finds
        // 1003 too high and steps back to 1002. A total of exactly 20 stops at 1002. A null lookup
        // also steps back, and when no row qualifies the result is 0.
        for (int i = 0; i < _starSum.Length; ++i)
        {
            // find do max id
            StarArrayTableData data = Array.Find(Table<StarArrayTableData>.DataList, rhs => rhs.StarType == i + 1 && _starSum[i] >= rhs.StarOption1);
            int starID = 0;
            if (data != null)
            {
                starID = data.ID;
                do
                {
                    data = Table<StarArrayTableData>.GetProperty(starID);
                    if (data == null || _starSum[i] < data.StarOption1)
                    {
                        --starID;
                        break;
                    }
                    else if (_starSum[i] > data.StarOption1)
                    {
                        ++starID;
                    }
                    else
                    {
                        break;
                    }
                } while (data.StarType == i + 1 && _starSum[i] > data.StarOption1) ;
                starArrayList[i] = starID;
            }
            else
            {
                starArrayList[i] = 0;
            }
        }
        // 5001 needs all three type counts to reach their options, while 5002 to 5004 each test
        // one count against one option.
        isActivatedArray[0] = (typeHeroSum1 >= Table<StarArrayTableData>.GetProperty(5001).StarOption1 && typeHeroSum2 >= Table<StarArrayTableData>.GetProperty(5001).StarOption2 && typeHeroSum3 >= Table<StarArrayTableData>.GetProperty(5001).StarOption3);
        isActivatedArray[1] = (typeHeroSum1 >= Table<StarArrayTableData>.GetProperty(5002).StarOption1);
        isActivatedArray[2] = (typeHeroSum2 >= Table<StarArrayTableData>.GetProperty(5003).StarOption2);
        isActivatedArray[3] = (typeHeroSum3 >= Table<StarArrayTableData>.GetProperty(5004).StarOption3);

        // Slot 4 gets the first activated ID in the order 5001 to 5004, or 0 when none is
        // activated.
        for (int i = 0; i < isActivatedArray.Length; ++ i)
        {
            if (isActivatedArray[i])
            {
                starArrayList[4] = 5001 + i;
                break;
            }
            starArrayList[4] = 0;
        }

        return starArrayList;
	}
	
	/// <summary>
	/// HeroType 0, 1 and 2 each bump their own counter, and other types only add to the totals.
	/// </summary>
	private void setStarArrayInfo(HeroInfo heroInfo)
    {
        if (heroInfo != null)
        {
            _starSum[0] += heroInfo.tableData.Grade;
            _starSum[1] += heroInfo.enchant;
            _starSum[2] += heroInfo.level;
            if ((heroInfo.tableData.MinMaxEvolution % 10) == 6)
            {
                ++_starSum[3];
            }

            switch (heroInfo.tableData.HeroType)
            {
                case 0:
                    ++typeHeroSum1;
                    break;
                case 1:
                    ++typeHeroSum2;
                    break;
                case 2:
                    ++typeHeroSum3;
                    break;
            }
        }
    }

}
