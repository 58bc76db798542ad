/*
 * Base for management sub-windows: Show routes through the manager by m_State, and Hide just
 * deactivates the object.
 */
using UnityEngine;

public class GuildManageUIBase : MonoBehaviour
{
	protected GuildManageEnum m_State;

	public GuildManageEnum State { get { return m_State; } }

	public virtual void Show()
	{
		if (GuildManageUI.Instance != null)
		{
			GuildManageUI.Instance.ShowWindows(m_State);
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
