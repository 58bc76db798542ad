/*
 * Counts down a skill buff's remaining time, drains the buff sprite's fill to match, and destroys
 * the icon when time runs out. Awake stores a timestamp and the skill's full duration. OnEnable
 * first narrows that time for party-target buffs using matching buffs from the current tooltip,
 * then subtracts the time elapsed since the timestamp. It then either starts the countdown
 * coroutine or destroys the icon at once. The coroutine writes the remaining time back into the
 * buff every frame. OnDestroy has the tooltip refresh and reposition its icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BattleSkillBuffIcon : MonoBehaviour 
{
    float m_ContinueTime;
    float m_LastTime;
    public BuffStructInHero BuffStruct
    {
        set;
        get;
    }

    void Awake()
    {
        m_LastTime = Time.realtimeSinceStartup;
        m_ContinueTime = BuffStruct.Skill.SupportTime;
    }

    void OnEnable() 
    {

        if ( BuffStruct != null && BuffStruct.Skill.TargetType == SkillTargetType.kParty )
        { 
            List<BuffStructInHero> tempList = null;
            if (CharacterManager.Instance.GetCurrentBattleBuffToolTip() != null)
            {
                tempList = CharacterManager.Instance.GetCurrentBattleBuffToolTip().GetAllBuffList().
                    FindAll(reh => reh.Skill.ID == BuffStruct.Skill.ID  && BuffStruct.UID.Equals(reh.UID));
            }
            else
            {
                // Without a tooltip there is nothing to match against, so the icon keeps its
                // object and starts no countdown.
                return;
            }

            if (tempList.Count <= 0)
            {
                return;
            }
            
            BuffStructInHero tempStruct = tempList[0];
            m_ContinueTime = tempStruct.LastTime;

            // Keeps the smallest stored remaining time among matching buffs. For example, entries
            // at 7 and 4 seconds leave 4.
            foreach (BuffStructInHero bfsh in tempList)
            {
                if (tempStruct.LastTime > bfsh.LastTime)
                {
                    tempStruct = bfsh;
                    m_ContinueTime = bfsh.LastTime;
                }
            }
        }

        // Removes the real time that passed since m_LastTime was taken. For example, 10 seconds
        // left and a timestamp 4 seconds old leave 6.
        m_ContinueTime = m_ContinueTime - Time.realtimeSinceStartup + m_LastTime;
        if (m_ContinueTime > 0f)
        {
            StartCoroutine(DestroySkillBuff(BuffStruct));
        }
        else
        {
            Destroy(gameObject);
        }

    }

    IEnumerator DestroySkillBuff(BuffStructInHero tempBuff)
    {
        float temptime = tempBuff.Skill.SupportTime;
        float lasttime = Time.realtimeSinceStartup;
        float gaptime = 0f;
        // The loop runs while either the fill or the time is positive. Fill is remaining time over
        // the full duration: 3 of 10 seconds gives 0.3.
        while (tempBuff.BuffSprite.fillAmount > 0 || m_ContinueTime > 0)
        {
            gaptime = Time.realtimeSinceStartup - lasttime;
            m_ContinueTime = m_ContinueTime - gaptime;
            lasttime = Time.realtimeSinceStartup;
            tempBuff.BuffSprite.fillAmount = m_ContinueTime / temptime;
            m_LastTime = Time.realtimeSinceStartup;
            // The remaining time is stored on the buff, and that is the LastTime value OnEnable
            // compares for party buffs.
            BuffStruct.LastTime = m_ContinueTime;
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    public void StopDestroySkillBuffCoroutine()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (CharacterManager.Instance != null && CharacterManager.Instance.GetCurrentBattleBuffToolTip() != null)
        {
            CharacterManager.Instance.GetCurrentBattleBuffToolTip().RefreshBuffIcon();
            CharacterManager.Instance.GetCurrentBattleBuffToolTip().BuffReposition();
        }
    }
}
