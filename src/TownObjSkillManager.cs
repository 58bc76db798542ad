/*
 * Lets the player pick one of four skill tabs for a town object and sends the choice to the
 * server. Show hides the object info and top bars, reads the object from TownObjectInfoUI and
 * turns its 1-based skill_index into a 0-based tab. Tab clicks retint the tabs and refresh the
 * tooltip, and OK hides the panel and sends the tab plus one. The reply handler writes the
 * server's result back into TownObjectInfoUI and redraws it.
 */
using UnityEngine;

public class TownObjSkillManager : MonoBehaviour
{
    public static TownObjSkillManager Instance;

    public UIToggle[] _tabSkillTypes;
    public UISprite[] _tabSprites;
    public UILabel _toolTip1;
    public UILabel _toolTip2;

    private int _selectSkill = 0;

    TownObjectInfo TownObjectData;

    public UILabel _txt_ok_button;
    public UILabel _txt_cancel_button;

    /// <summary>
    /// The first instance becomes Instance, and the panel starts hidden until Show activates it.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Show activates the object before it sets TownObjectData, and Unity runs Start only after
    /// that, so this ChangeTabColor call already has data to read; the packet handler is registered
    /// only after the first Show.
    /// </summary>
    void Start()
    {
        Localization();

        PacketManager.Instance.AddPacket(PacketType.Town_Object_Skill, RecvTownObjSkillSelect);

        ChangeTabColor(_selectSkill);
    }

    private void Localization()
    {
        _txt_ok_button.text = InGameMessageTable.GetPropertyFromLanguage("Castle_Skill_Change_OK");
        _txt_cancel_button.text = InGameMessageTable.GetPropertyFromLanguage("Castle_Skill_Change_Cancel");
    }

    public void Show()
    {
        TownObjectInfoUI.Instance.gameObject.SetActive(false);
        TopInfoUI.Instance.gameObject.SetActive(false);

        gameObject.SetActive(true);
        TownInfo.Instance.Send_C2S_TownInfo(true);

        TownObjectData = TownObjectInfoUI.Instance._info;
        
        // skill_index is 1-based, with 0 or less meaning none; for example 3 selects tab 2, and 0
        // falls back to tab 0.
        if (TownObjectData.skill_index > 0)
            _selectSkill = TownObjectData.skill_index - 1;
        else
            _selectSkill = 0;


        ChangeTabColor(_selectSkill);
    }
    public void Hide()
    {
        TownObjectInfoUI.Instance.gameObject.SetActive(true);
        TopInfoUI.Instance.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    public void OnClickTab1()
    {
        _selectSkill = 0;
        ChangeTabColor(0);
    }

    public void OnClickTab2()
    {
        _selectSkill = 1;
        ChangeTabColor(1);
    }

    public void OnClickTab3()
    {
        _selectSkill = 2;
        ChangeTabColor(2);
    }

    public void OnClickTab4()
    {
        _selectSkill = 3;
        ChangeTabColor(3);
    }

    public void ChangeTabColor(int selectTab)
    {
        for (int i = 0; i < _tabSprites.Length; i++)
        {
            if (i == selectTab)
            {
                // The selected tab is drawn with alpha 225 and the others with alpha 40.
                _tabSprites[i].color = new Color32(225, 225, 225, 225);
            }
            else
            {
                _tabSprites[i].color = new Color32(225, 225, 225, 40);
            }
        }

        ChangeTooltip();
    }

    public void ChangeTooltip()
    {
        // The tab indexes the object's SkillID list, and the level-specific row is keyed as
        // skillID times 1000 plus grade, so skill 12 at grade 3 reads row 12003.
        int skillID = TownObjectData.tableData.SkillID[_selectSkill];
        SkillTableData tableA = SkillTable.GetProperty(skillID);
        SkillTableData tableB = SkillTable.GetProperty(skillID * 1000 + TownObjectData.tableData.Grade);

        _toolTip1.text = string.Format("{0} LV{1}", tableA.Name, TownObjectData.tableData.Grade);
        _toolTip2.text = tableB.ToolTip;

    }

    public void OnClickOk()
    {
        Hide();
        // Adds one to turn the 0-based tab back into the server's 1-based index.
        SendTownObjSkillSelect(_selectSkill + 1);

    }

    public void OnClickCancle()
    {
        Hide();
    }

    public void SendTownObjSkillSelect(int selectValue)
    {
        CPacket packet = new CPacket();
        C2S_Town_Object_Skill_Info req = new C2S_Town_Object_Skill_Info();
        req.skill_index = selectValue;
        req.uid = TownObjectData.uid;
        packet.AddBsonPacket(req, PacketType.Town_Object_Skill);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
        TownInfo.Instance.Send_C2S_TownInfo(true);
    }

    /// <summary>
    /// recieve result
    /// </summary>
    /// <param name="packet"></param>
    public void RecvTownObjSkillSelect(CPacket packet)
    {
        S2C_Town_Object_Skill_Info rev = packet.GetBsonPacket<S2C_Town_Object_Skill_Info>();
        // A negative result leaves TownObjectInfoUI unchanged and resets the selection from the
        // stored skill_index; otherwise the result itself becomes the new skill_index.
        if (rev.result < 0)
        {
            _selectSkill = TownObjectData.skill_index;
            return;
        }

        if (TownObjectInfoUI.Instance)
        {
            TownObjectInfoUI.Instance._info.skill_index = rev.result;
            TownObjectInfoUI.Instance.UpdateUI();
        }
    }
}
