/// <summary>
/// Four marker kinds, AttackSection zero through OperateOther three.
/// </summary>
public enum MarkerType
{
	AttackSection,
	ObjectCreate,
	ExternalAnimation,
	OperateOther
}
