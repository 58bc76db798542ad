/*
 * Request and reply bodies for redeeming a package code and a coupon; each reply is only an
 * integer result code.
 */
using UnityEngine;


public class C2S_ActivityPackageCode
{
	public string		package_code;
}

public class S2C_ActivityPackageCode
{
	public int		result;
}

public class C2S_Coupon
{
	public string		coupon;
	public string		hsp_member_number;
	public string		server_member_id;
}

public class S2C_Coupon
{
	public int		result;
}
