/// <summary>
/// Plain holder of one role's identity, level, zone, balance, VIP, party and time values.
/// </summary>
public class RoleInfo
{
    public string key;
    public string roleId;
    public string roleName;
    public int roleLevel;
    public int zoneId;
    public string zoneName;
    public int balance;
    public int vip;
    public string partyName;
    public long roleCTime;
    public int roleLevelMTime;
}
