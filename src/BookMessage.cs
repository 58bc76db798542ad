/// <summary>
/// Request and response payloads for the hero book, paired as C2S and S2C classes. The empty
/// request is answered with hero, pet and jewelry-hero id lists. The assess classes fetch a hero's
/// reviews and post a review text or a score. The compound pair names a hero and reports the item
/// uids and counts it used.
/// </summary>
public class C2S_Book_Hero_Info
{

}

public class S2C_Book_Hero_Info
{
    public int result;
    /// <summary>
    /// Jagged arrays: each inner array is its own row of ids, and rows may differ in length.
    /// </summary>
    public int[][]	take_hero_ids;
    public int[][] take_pet_ids;
    public int[][] take_get_jewelry_hero_ids;
}

public class AssessmentData
{
    public int index_num;
    public string input_text;
    public string user_nickname;
}

public class HeroAssessmentData
{
    public int hero_id;
    public AssessmentData[] assessment_data;
    /// <summary>
    /// The overall score is a double while the caller's own score is an int, so the total can carry
    /// a fractional value.
    /// </summary>
    public double assessment_score;
    public int my_assessment_score;
}

public class C2S_Book_Hero_Assess_Data
{
    public int hero_id;
}

public class S2C_Book_Hero_Assess_Data
{
    public int result;
    public HeroAssessmentData data;
    public bool is_input_score;
    public bool is_input_text;
}


public class C2S_Hero_Compound
{
    public int hero_id;
}

public class HeroCompoundUse
{
    public int uid;
    public int count;
}

public class S2C_Hero_Compound
{
    public int result;
	public int uid;
	public int hero_id;
	public HeroCompoundUse[] item_info;
}

public class C2S_Book_Hero_Assess_Text
{
    public int hero_id;
    public string input_text;
}

public class S2C_Book_Hero_Assess_Text
{
    /// <summary>
    /// Unlike the other responses here, result is a bool rather than an int code.
    /// </summary>
    public bool result;
    public int hero_id;
    public AssessmentData take_assessment_data;
    public bool is_input_text;
}

public class C2S_Book_Hero_Assess_Score
{
    public int hero_id;
    public int assessment_score;
}

public class S2C_Book_Hero_Assess_Score
{
    public int result;
    public int hero_id;
    public double assessment_total_score;
    public int assessment_score;
    public bool is_input_score;
}
