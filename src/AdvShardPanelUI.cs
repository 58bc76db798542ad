/*
 * Shows and hides one shard-reward panel, switching its root GameObject and a child TweenAlpha
 * together so the fade restarts on every Show. Awake keeps the first instance as the static
 * Instance and destroys any later copy. SetUiData reads the drop count from
 * QuestStagePanel.Instance, so that panel must exist when it is called.
 */
using UnityEngine;

//冒险之路玩法中碎片奖励提示界面脚本
public class AdvShardPanelUI : MonoBehaviour
{

    public static AdvShardPanelUI Instance;


    public UISprite _shardIcon;
    public UILabel _textUI;
    public UILabel _shardGetCount;
    /// <summary>
    /// Looked up among children in Start; Show and Hide skip it when none is found.
    /// </summary>
    TweenAlpha _tween;

    void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {

        _tween = GetComponentInChildren<TweenAlpha>();

    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        if (_tween != null)
        {
            _tween.enabled = true;
            // Resetting to the beginning replays the fade on each Show instead of leaving the
            // panel at the tween's end value.
            _tween.ResetToBeginning();
        }
        else
        {
            NativeDebug.LogError("No TweenAlpha");
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);

        if (_tween != null)
        {
            _tween.enabled = false;
        }
    }
    //根据当前关卡难度以及所获得的碎片数量设置界面UI
    public void SetUiData(int stageNum)
    {
        // The sprite suffix is the stage index plus one, e.g. stageNum 2 gives boss_stone03.
        _shardIcon.spriteName = "boss_stone0" + (stageNum + 1);

        // Zero or negative counts are shown as "0".
        if (QuestStagePanel.Instance.advStart.shardDropCount > 0)
            _shardGetCount.text = QuestStagePanel.Instance.advStart.shardDropCount.ToString();
        else
            _shardGetCount.text = "0";
    }
}
