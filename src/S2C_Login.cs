/*
 * Login, country, push setting, nickname, guild rename and kick payloads. S2C_Login carries the
 * login result together with VIP, tutorial, guild, account and language data and a nested daily
 * reward record.
 */
using System;
[System.Serializable]
public class S2C_Login
{
	/// <summary>
	/// result is an auto-property rather than a field, unlike most members here.
	/// </summary>
	public int	result { get; set; }				// 로그인 결과. 1=성공, 2=실패.
	public int vip;									// vip 단계.	
	public int rmb;									// rmb.
	
	public int unlock_time_seconds;
	
	public bool reward;		// 일일 보상 확인

	public DailyRewardUIData dailyReward;

	/// <summary>
	/// This initializer reads ResourceManager.Instance whenever an S2C_Login is constructed,
	/// including by a deserializer, so that singleton must already exist.
	/// </summary>
	public int					version = ResourceManager.Instance._buildVersion;

	public int[] 				eventPopupIds;
	
	public long					_tutorial;
	/// <summary>
	/// Public wrapper over the equally public _tutorial field; both names read and write the same
	/// value.
	/// </summary>
	public long					tutorial { get { return _tutorial; } set { _tutorial = value; } }
	
	public	string				guildID;
	public string				userID;
	public int					block_unlock_time;
	public string				strAccountId;
	
	public int					language;
	public bool					ui_push;
}

public class C2S_ChangeCountry
{
	public int					country;
}

public class S2C_ChangeCountry
{
	public int					country;
}

public class C2S_Change_Push
{
	public bool					on_off;
}

public class S2C_Change_Push
{
	public int					result;
}

[System.Serializable]
public class DailyRewardUIData
{
	public int month;
	public int login_count;
}

public class C2S_MakeNickname
{
    public string nickname { get; set; }
}

[System.Serializable]
public class S2C_MakeNickname
{
	public int					result;
	public string				nickname { get; set; }
	public long					creattime;
}

public class C2S_Guild_Rename
{
	public string guildID;
	public string guildName;
}

public class S2C_Guild_Rename
{
	public int result;
}

public class S2C_Kick
{
	public int result;
}
