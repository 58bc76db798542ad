/*
 * Rescales a UI layout to match how its panel has resized from a reference size, and runs in the
 * editor as well as at play time. Awake records the reference panel size, AimObj's starting scale
 * and the wrap content's item size, then calls UpdateInEditor. UpdateInEditor turns the current
 * panel size into height and width ratios and passes them to SetRatio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuildAutoRatio : MonoBehaviour
{
    public UIPanel Panel;
    public GameObject AimObj;
    public float HeightRatio;
    public float WidthRatio;
    public float OriginalHeight;
    public float OriginalWidth;
    public UIWrapContent WrapContent;
    public int m_OriItemSize;

    private float m_NowHeight;
    private float m_NowWidth;
    private Vector3 m_OriAimObjScala;
    private Transform m_Transform;


	/// <summary>
	/// OriginalHeight and OriginalWidth are the base for every ratio; if unset, the panel size at Awake is used. Panel, AimObj and WrapContent must all
	/// be set, or this throws.
	/// </summary>
	void Awake()
    {
        if (Panel != null)
        {
            if (OriginalHeight <= 0) OriginalHeight = Panel.height;
            if (OriginalWidth <= 0) OriginalWidth = Panel.width;

            m_OriAimObjScala = AimObj.transform.localScale;

            m_Transform = this.transform;

            m_OriItemSize = WrapContent.itemSize;

            UpdateInEditor();
        }
	}

    /// <summary>
    /// Each direct child of this object gets AimObj's starting scale multiplied by the ratios, not
    /// its own scale, and z is forced to 1. Awake must have stored that starting scale and the
    /// transform first. In play mode the component disables itself after one pass.
    /// </summary>
    public void SetRatio()
    {
        Vector3 _scale = m_OriAimObjScala;

        _scale = new Vector3(_scale.x * WidthRatio, _scale.y * HeightRatio, 1);

        for (int i = 0; i < m_Transform.childCount; i++)
        {
            m_Transform.GetChild(i).localScale = _scale;
        }

        if (WrapContent != null)
        {
            // Example: an item size of 150, with the panel grown from 720 to 960 high, gives a
            // ratio of 1.333 and (int)(150 * 1.333) = 200. The cast truncates.
            WrapContent.itemSize = (int)(m_OriItemSize * HeightRatio);
            WrapContent.SortAlphabetically();
        }

        if (Application.isPlaying == true)
        {
            this.enabled = false;
        }

    }

    void UpdateInEditor()
    {
        if (Panel != null)
        {
            m_NowWidth = Panel.width;
            m_NowHeight = Panel.height;

            HeightRatio = m_NowHeight / OriginalHeight;
            WidthRatio = m_NowWidth / OriginalWidth;

            SetRatio();
        }
    }

}
