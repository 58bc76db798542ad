/// <summary>
/// How a monster enters a stage, parsed by name from MonsterTable's AppearType column. A blank
/// cell leaves the default, kInstantAppear.
/// </summary>
public enum AppearTypeEnum
{
	kInstantAppear,
	kHide,
	kHideMonsterCall,
	kSightDistance,
	kOtherMonsterStepAllDead
}
