/// <summary>
/// Transform applied by CPacket to every packet payload: PEncrypt on the BSON body before it is
/// framed, PDeCrypt on a received body before it is read. The pair round-trips; it passes the
/// bytes through unchanged, so the client and a server speaking plain BSON frames agree.
/// </summary>
public class Encryptor
{
	public static byte[] PEncrypt(byte[] data)
	{
		return (byte[])data.Clone();
	}

	public static byte[] PDeCrypt(byte[] data)
	{
		return (byte[])data.Clone();
	}
}
