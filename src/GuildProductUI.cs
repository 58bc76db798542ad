/*
 * Holds the guild production screen's labels and its button callbacks, whose bodies are all empty,
 * so no button has any effect.
 */
using UnityEngine;

public class GuildProductUI : MonoBehaviour
{
    public UILabel[] StaticLabels;

    private void Start()
    {
    }

    public void OnClickProductBtn()
    { 
    }

    public void OnClickGetRewardBtn()
    { 
    }

    public void OnClickSetHeroBtn()
    { 
       // 设置雇佣兵
    }

    public void OnClickProductRankBtn()
    { 
       // 排名
    }

    public void OnClickExplainBtn()
    { 
       // 说明
    }

    public void OnClickSpecialProductBtn()
    { 
       // 特殊生产
    }
}
