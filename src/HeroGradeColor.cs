/*
 * Looks up the color string for a hero grade in GlobalTableData.
 */
using UnityEngine;
public class HeroGradeColor
{
    public static string GetHeroGradeColor(int grade)
    {
        // Grades 1 to 7 read the key HeroGradeColor_ followed by the grade, so 3 reads
        // HeroGradeColor_3; any other grade, such as 0 or 8, falls back to grade 1's color.
        switch (grade)
        {
            case 1:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_1").StringNote;
            case 2:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_2").StringNote;  
            case 3:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_3").StringNote; 
            case 4:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_4").StringNote;
            case 5:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_5").StringNote; 
            case 6:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_6").StringNote;
            case 7:
                return Table<GlobalTableData>.GetProperty("HeroGradeColor_7").StringNote; 
        }
        return Table<GlobalTableData>.GetProperty("HeroGradeColor_1").StringNote;
    }
}
