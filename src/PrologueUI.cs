/*
 * Plays the prologue as a timed sequence of PrologueTable rows and shows resource download
 * progress over it. Show resets text and scene and starts at ID 1. Play runs the row's action, and
 * NextPlayWait waits the row's NextPlayTime before it moves to the next ID. When an ID has no row,
 * the sequence restarts from 1 and LoopPlay becomes true, which OnStartClick can also set.
 * ShowStartPanel swaps the download panel for the skip button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrologueUI : MonoBehaviour
{
    public static PrologueUI Instance;
    public GameObject _downloadPanelObj;
    public UILabel _label_TotalProgress;
    public UILabel _label_CurFileProgress;
    public UISprite _sprite_CurProgress;

    public UILabel _staticLabel_DownloadTip;
    //背景
    public GameObject[] _sceneList;
    private GameObject _curPlayScene;

    //テキスト
    public UILabel[] _labels;


    private PrologueTableData _curData;
    private int _curID;

    private bool _loopPlay;
    public bool LoopPlay { get { return _loopPlay; } }

    public GameObject _skipButton;

    void Awake()
    {
        // Each instance overwrites Instance; the object hides itself at once, so Start runs only
        // when Show first activates it.
        Instance = this;
        gameObject.SetActive(false);
    }

    void Start()
    {
        _staticLabel_DownloadTip.text = InGameSystemMessage.GetPropertyFromLanguage("_staticLabel_DownloadTip");
    }

    void Update()
    {
        if (_downloadPanelObj.activeInHierarchy)
        {
            _label_CurFileProgress.text = string.Format(InGameSystemMessage.GetPropertyFromLanguage("Label_DownloadCurrentFileProgress"),
                (int)(ResourceManager.Instance._downloadProgress * 100));
            // Shows the count plus one as the file in progress, so _downloadCount 2 of
            // _downloadEndCount 5 reads 3 and 5.
            _label_TotalProgress.text = string.Format(InGameSystemMessage.GetPropertyFromLanguage("Label_DownloadTotalProgress"),
                ResourceManager.Instance._downloadCount + 1, ResourceManager.Instance._downloadEndCount);
            _sprite_CurProgress.fillAmount = ResourceManager.Instance._downloadProgress;
        }
    }

    public void Show()
    {
        _skipButton.SetActive(false);
        gameObject.SetActive(true);
        TextClear();
        SceneOff();
        _curID = 1;
        Play();
    }

    private void Play()
    {
        _curData = PrologueTable.GetProperty(_curID);
        if (_curData != null)
        {
            switch (_curData.ActionType)
            {
                case PrologueActionTypeEnum.kTextClear:
                    TextClear();
                    break;
                case PrologueActionTypeEnum.kScenePlay:
                    ScenePlay();
                    break;
                case PrologueActionTypeEnum.kSceneOff:
                    SceneOff();
                    break;
                case PrologueActionTypeEnum.kText:
                    Text();
                    break;
                case PrologueActionTypeEnum.kPlaySound:
                    PlaySound();
                    break;
            }

            // The coroutine is started by name; deactivating the object with Hide stops it and so
            // ends the sequence.
            StartCoroutine("NextPlayWait");
        }
        else
        {
            // Past the last row the sequence loops from ID 1; ID 1 must have a row, or Play calls
            // itself again without end.
            _loopPlay = true;
            _curID = 1;
            Play();
        }
    }

    private void NextPlay()
    {
        _curID++;
        Play();
    }

    private IEnumerator NextPlayWait()
    {
        if (_curData != null)
        {
            // Code before the first yield runs inside StartCoroutine, so this reads the wait time
            // of the row Play has just set.
            yield return new WaitForSeconds(_curData.NextPlayTime);
        }

        NextPlay();
    }

    private void TextClear()
    {
        for (int i = 0; i < _labels.Length; i++)
        {
            _labels[i].gameObject.SetActive(false);
        }
    }

    private void ScenePlay()
    {
        SceneOff();
        if (_curData != null)
        {
            for (int i = 0; i < _sceneList.Length; i++)
            {
                // Every scene whose name equals the row's Text is shown; if several match, only
                // the last is kept in _curPlayScene for SceneOff.
                if (_sceneList[i].name.Equals(_curData.Text))
                {
                    _curPlayScene = _sceneList[i];
                    _curPlayScene.SetActive(true);
                }
            }
        }
    }

    private void SceneOff()
    {
        if (_curPlayScene != null)
        {
            _curPlayScene.SetActive(false);
        }
    }

    private void Text()
    {
        // Position picks the label and must be 0 to _labels.Length - 1; a row outside that range
        // shows nothing.
        if (_curData != null && _curData.Position >= 0 && _curData.Position < _labels.Length)
        {
            _labels[_curData.Position].text = _curData.Text;         
            _labels[_curData.Position].alpha = 0.01f;
            _labels[_curData.Position].gameObject.SetActive(true);
            // Fades the label from 0.01 to full alpha over 0.5 seconds; a positive DurationTime
            // also hides it that many seconds later.
            var tween = UITweener.Begin<TweenAlpha>(_labels[_curData.Position].gameObject, 0.5f);
            tween.from = 0.01f;
            tween.to = 1.0f;
            if (_curData.DurationTime > 0)
            {
                StartCoroutine(HideText(_labels[_curData.Position].gameObject));
            }
        }
    }

    private void PlaySound()
    {
        if (_curData != null && SoundManager.Instance)
        {
            SoundManager.Instance.PlayMusic(_curData.Text);
        }
    }

    private IEnumerator HideText(GameObject obj)
    {
        if (_curData != null)
        {
            // As in NextPlayWait, this reads the DurationTime of the row that is current when the
            // coroutine starts.
            yield return new WaitForSeconds(_curData.DurationTime);
        }
        obj.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowDownloadUI()
    {
        _downloadPanelObj.SetActive(true);
    }

    public void HideDownloadUI()
    {
        _downloadPanelObj.SetActive(false);
    }

    public void ShowStartPanel()
    {
        // Only a call made while the skip button is hidden swaps the panels; once it shows, later
        // calls change nothing.
        if (!_skipButton.activeInHierarchy)
        {
            _skipButton.SetActive(true);
            _downloadPanelObj.SetActive(false);
        }
    }

    public void OnStartClick()
    {
        _loopPlay = true;
    }

}
