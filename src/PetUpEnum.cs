/// <summary>
/// Three limits: kMaxUseItemNO is 5, kMaxToolTip and kMaxGetExp are 7.
/// </summary>
public enum PetUpEnum
{
    kMaxUseItemNO = 5,
    kMaxToolTip = 7,
    kMaxGetExp = 7
}
