/*
 * Drives a purchase panel whose three buttons hand off to PlatformContext, and shows a returned
 * web account and password with a countdown. Awake hides the account panel and Start fills every
 * label from the language table. ShowMycardAcccount fills and opens the panel and restarts the
 * single countdown coroutine. The copy buttons pass the shown text to PlatformContext.CopyText.
 */
using UnityEngine;
using System.Collections;

public class ShopMycardUI : MonoBehaviour
{
	public static ShopMycardUI Instance;

	/// <summary>
	/// 小额.
	/// </summary>
	public UILabel lbl_Small;
	
	/// <summary>
	/// 点卡.
	/// </summary>
	public UILabel lbl_Card;

	/// <summary>
	/// 大额.
	/// </summary>
	public UILabel lbl_Web;

	public UILabel lbl_Small_Go;

	public UILabel lbl_Card_Go;

	public UILabel lbl_Web_Go;

	public GameObject accountPanel;

	/// <summary>
	/// Handle of the running countdown, kept so ShowMycardAcccount can stop it before starting a
	/// new one.
	/// </summary>
	private Coroutine timeTickRoutine;

	/// <summary>
	/// 大额metadata.
	/// </summary>
	public UILabel web_Title;
	public UILabel web_Tip;
	public UILabel web_Account;
	public UILabel web_Password;
	public UILabel web_Timer_Title;
	public UILabel web_Timer;

	public UILabel web_Account_staticLbl;
	public UILabel web_Password_staticLbl;
	public UILabel web_Account_Copy_staticLbl;
	public UILabel web_Password_Copy_staticLbl;


	private void Awake()
	{
		Instance = this;
		accountPanel.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		lbl_Small.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_MyCard_Small");
		lbl_Card.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_MyCard_Card");
		lbl_Web.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebIcon");

		// Both Go labels share one language key.
		lbl_Small_Go.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_MyCard_Go");
		lbl_Card_Go.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_MyCard_Go");
		lbl_Web_Go.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebGo");

		web_Title.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebIcon");
		web_Tip.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebTips");
		web_Timer_Title.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebTimeCoolWord");

		web_Account_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebAccount");
		web_Password_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebPassWord");
		web_Account_Copy_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebCopy");
		web_Password_Copy_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage ("TaiWan_WebCopy");
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public void OnClickSmallBtn()
	{
		PlatformContext.Instance.Buy9sPlaySmall ();
	}

	public void OnClickCardBtn()
	{
		PlatformContext.Instance.Buy9sPlayCard ();
	}

	public void OnClickWebBtn()
	{
		PlatformContext.Instance.Get9sPlayWebAcount ();
	}

	public void ShowMycardAcccount(string account, string password)
	{
		web_Account.text = account;
		web_Password.text = password;

		accountPanel.SetActive (true);
		// The table value is in minutes; 30 gives 1800 seconds. A new call stops the previous
		// coroutine before starting another, so only one writes the timer label.
		if (timeTickRoutine != null)
			StopCoroutine(timeTickRoutine);
		timeTickRoutine = StartCoroutine(TimeTick(Table<GlobalTableData>.GetProperty("TaiWanWebUseTime").Note * 60));

	}

	/// <summary>
	/// Counts down inclusively: a time of 1800 writes 1800 through 0, which is 1801 label updates
	/// one second apart. The loop ends after writing zero.
	/// </summary>
	private IEnumerator TimeTick(int time)
	{
		while(time >= 0)
		{
			web_Timer.text = GameUtil.GetTimeString(time);
			time--;
			yield return new WaitForSeconds(1);
		}
	}

	public void OnClickCloseBtn()
	{
		// Closing only hides the panel; the countdown coroutine keeps running.
		accountPanel.SetActive (false);
		NativeDebug.LogError ("OnClickCloseBtn");
	}

	public void OnClickCopyAccount()
	{
		// Copies the label text, which is whatever ShowMycardAcccount last wrote.
		PlatformContext.Instance.CopyText (web_Account.text);
		NativeDebug.LogError ("复制账号");
	}

	public void OnClickCopyPassword()
	{
		PlatformContext.Instance.CopyText (web_Password.text);
		NativeDebug.LogError ("复制密码");
	}
}
