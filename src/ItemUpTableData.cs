/// <summary>
/// One row of the ItemUp table; callers read only the ID and Name every row has.
/// </summary>
public class ItemUpTableData : BaseProperty
{
}
