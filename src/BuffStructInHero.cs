/*
 * Holds one skill buff on a hero: its skill data, an owning entity id, a remaining time that
 * starts at the skill's SupportTime, and an optional UI sprite.
 */
using UnityEngine;

public class BuffStructInHero 
{
	public SkillTableData Skill;
	public string UID; // Combat Entity unique id
	private float m_LastTime;
	private UISprite m_BuffSprite;
	
	/// <summary>
	/// skill must be non-null, because SupportTime is read from it.
	/// </summary>
	public BuffStructInHero (SkillTableData skill, string uid = "")
	{
		Skill = skill;
		m_LastTime = skill.SupportTime;
		BuffSprite = null;
		UID = uid;
	}	
	
	public UISprite BuffSprite {
	    get {
	        return m_BuffSprite;
	    }
	    set {
	        m_BuffSprite = value;
	    }
	}
	public float LastTime {
	    get {
	        return m_LastTime;
	    }
	    set {
	        m_LastTime = value;
	    }
	}
}
