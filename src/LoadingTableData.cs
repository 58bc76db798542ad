/// <summary>
/// One row of LoadingTable (Loadings/Loading); it uses only the ID and Name of BaseProperty.
/// </summary>
public class LoadingTableData : BaseProperty
{
}
