/// <summary>
/// Bit flags: each operation takes one bit, and ALL, 0x3F, sets all six.
/// </summary>
public enum MetaOp
{
	None = 0,
	Add = 0x1,
	Sub = 0x2,
	Mul = 0x4,
	Div = 0x8,
	Eq = 0x10,
	Neg = 0x20,
	ALL = 0x3F
}
