/*
 * Holds the two guild panels, for players outside and inside a guild, and exposes one instance
 * through a static accessor.
 */
using UnityEngine;

public class GuildUIManager : MonoBehaviour
{
    private static GuildUIManager m_Instance;

    public GuildUIWithoutJoin GuildWithoutJoinUI;

    public GuildUIWithJoin GuildWithJoinUI;

    public static GuildUIManager Instance { get { return m_Instance; } }

    void Start()
    {
        // The first instance to run Start is kept, and Instance stays null until then.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }


    void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
