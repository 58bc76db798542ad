/// <summary>
/// Game-wide numbers: fixed constants for percent and table scaling, the global cooldown and window
/// and screen sizes, plus limits read from GlobalTableData.
/// </summary>
public class GlobalConst
{
	public const float kPercentBase = 100f;
	public const float kTableFloatBase = 100f;
	/*グローバルクールタイム*/
	public const float kGlobalCoolTime = 3.0f;

    /// <summary>
    /// These static fields are read from GlobalTableData when the class is first initialized, which
    /// reading any of them triggers, so the table must be loaded before then; the const fields do
    /// not trigger it.
    /// </summary>
    public static int kMaxCharacterLevel = Table<GlobalTableData>.GetProperty("GradeMaxLevel").Note;
    public static int kMaxCharacterStep = Table<GlobalTableData>.GetProperty("MaxEnchant").Note;
    public static int kMaxCharacterGrade = Table<GlobalTableData>.GetProperty("MaxGrade").Note;

    //-----------------クライアント用----------------
    /*ウィンドウパネル*/
    public const int kWindowPanelDepth = 1000;
    public const float kWindowPanelPositionZ = -1000.0f;
    
    /*カメラプロパティ*/
    public const int kDefaultScreenWidth = 1280;                /*スクリーンデフォルトの幅*/
    public const int kDefaultScreenHeight = 720;                 /*スクリーンデフォルトの高さ*/
    public const float kPlayerMaxSightDistance = 100.0f;        /*プレイヤー視界の距離*/
    public const float kWindowPanelWidth = 1280.0f;             /*ウィンドウパネルの幅*/
    public const float kWindowPanelHeight = 720.0f;             /*ウィンドウパネルの高さ*/

    /*変更Target距離*/
    public static int kChangeTargetDistance = Table<GlobalTableData>.GetProperty("ChangeTargetDistance").Note;
}
