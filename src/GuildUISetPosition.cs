/*
 * Runs a job-appointment dialog for one guild member. InitData stores the target and disables the
 * job buttons the viewer may not assign. A job button press selects a job and moves the check
 * mark, and confirm sends that job with the target's user ID. The server reply either refreshes
 * guild info or shows an error, and the dialog then closes unless result 3 arrives with no target.
 * InitData must come before Show and confirm, because Hide clears the target and SendSetPosition
 * refuses to send without one.
 */
using UnityEngine;

public class GuildUISetPosition : MonoBehaviour
{
    public UILabel[] StaticLabels;
    public UIButton[] Buttons;
    public UISprite[] Checks;

    private GuildMemberMessage m_AimMember;
    private GUILDMEMBER m_SelectJob;

    private UISprite m_CurCheckSpirte;

    void Start()
    {
        Hide();
        Localization();
		PacketManager.Instance.AddPacket(PacketType.Guild_Set_Position,new EventHandler(Recv_Set_Position));
    }
	
	public void InitData(GuildMemberMessage aimmember)
	{
		m_AimMember =aimmember;
		DisableButton(GuildUIWithJoin.Instance.OwnMember.Message.GuideJob);
	}
	
	void Localization()
	{
		string[] lables = new string[] 
		{
			"Guild_AppointTips",
			"Guild_Appoint",
		};
		
		// The first two labels get fixed texts. Each later label i+2 takes the name of authority
		// row i+1, so the label array needs two more entries than the number of authority names
		// shown.
		for(int i = 0; i < 2; i++)
		{
			StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(lables[i]);
		}
		
		for(int i = 0; i < StaticLabels.Length - 2; i++)
		{
			StaticLabels[i + 2].text = Table<GuildAuthorityTableData>.GetProperty(i+1).Name;
		}
	}
	
	void DisableButton(int job)
	{
		// Job values are 1-based while button indices are 0-based.
		int jobid = job - 1;
		
		// Every button and check is reset first, so states from a previously opened member do not
		// carry over.
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = true;
			Checks[i].gameObject.SetActive(false);
		}
		
		// Disables the button for the viewer's own job and every button below it. For example, a
		// viewer with job 2 gets buttons 1 and 0 disabled.
		for(int i = jobid; i >= 0; i-- )
		{
			Buttons[i].SetState(UIButtonColor.State.Disabled,true);
			Buttons[i].enabled = false;
		}
		
		if (GuildUIWithJoin.Instance.OwnMember.Job ==(int)GUILDMEMBER.PRESIDENT)
		{
			Buttons[0].SetState(UIButtonColor.State.Normal,true);
			Buttons[0].enabled = true;
		}
	}
    /// <summary>
    /// Show
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        // Clears the selection, so confirm sends nothing until a job button is pressed.
        m_SelectJob = GUILDMEMBER.NONE;
        
    }
    /// <summary>
    /// Hide
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        // With the target cleared, a later confirm logs an error instead of sending.
        m_AimMember = null;
    }

    /// <summary>
    /// Send_Set_Postion
    /// </summary>
    void SendSetPosition(GUILDMEMBER job)
    {
        if (m_AimMember == null)
        {
            NativeDebug.LogError("aim  is null");
            return;
        }
        CPacket send = new CPacket();
        C2S_Guild_Set_Position cs = new C2S_Guild_Set_Position();
        cs.job = (int)job;
        cs.aimUID = m_AimMember.UserID;
        send.AddBsonPacket(cs, PacketType.Guild_Set_Position);
        ClientSocket.Instance.SendPacketWaitRequest(send);
    }
    /// <summary>
    /// Recv_Set_Postion
    /// </summary>
    void Recv_Set_Position(CPacket packet)
    {
        S2C_Guild_Set_Position sc = packet.GetBsonPacket<S2C_Guild_Set_Position>();
        switch (sc.result)
        {
            case 0:
                NativeDebug.LogError("success");
                SociatyInfo.Instance.Send_Guild_Info();
                break;
            case 1:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoEnoughAuthority"));
                NativeDebug.LogError("you don't have right");
                break;
            case 2:
                NativeDebug.LogError("job is error");
                break;
            case 3:
				if(m_AimMember == null)
					return;
				// Result 3 shows a tip chosen by the selected job. Other jobs get only the log
				// line and no message box.
				switch(m_SelectJob)
				{
				case GUILDMEMBER.VICEPRESIDENT:
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildAppointDefeatTip1"));
					break;
				case GUILDMEMBER.ELITE:
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildAppointDefeatTip2"));
					break;
				}
                Debug.LogError("job max");
                break;
        }
        Hide();
    }

    void CheckChange(GUILDMEMBER job)
    {
        // The job value minus one indexes Checks, the same offset DisableButton uses for buttons.
        int jobid = (int)job - 1;

        // Only the previous check is hidden, so at most one check mark from these clicks is
        // visible at a time.
        if (m_CurCheckSpirte != null)
        {
            m_CurCheckSpirte.gameObject.SetActive(false);
        }

        m_CurCheckSpirte = Checks[jobid];
        Checks[jobid].gameObject.SetActive(true);
    }

    public void OnPresidentBtnClick()
    {
        m_SelectJob = GUILDMEMBER.PRESIDENT;
        CheckChange(m_SelectJob);
    }

    public void OnVicePresidentBtnClick()
    {
        m_SelectJob = GUILDMEMBER.VICEPRESIDENT;
        CheckChange(m_SelectJob);
    }

    public void OnEliteBtnClick()
    {
        m_SelectJob = GUILDMEMBER.ELITE;
        CheckChange(m_SelectJob);
    }

    public void OnCommonBtnClick()
    {
        m_SelectJob = GUILDMEMBER.COMMON;
        CheckChange(m_SelectJob);
    }

    public void OnConfirmClick()
    {
        if (m_SelectJob != GUILDMEMBER.NONE)
        {
            SendSetPosition(m_SelectJob);
        }
    }

    public void OnCloseClick()
    {
        Hide();
    }
}
